/*
 * Runs the post-match menu for one player. Start spawns a background and three stacked items
 * (Rematch, Select Characters, Main Menu), and Update moves a highlight with the vertical axis and
 * loads the chosen scene on jump. Both press flags start true and clear only when their axis reads
 * zero, so a button still held from the match must be released before it acts. Online, the same
 * TryLocalStub diversion as in InputHandler can swallow a frame's input, and unstubbed presses are
 * sent through MultiPlayerCommon. Start also adds an InputHandlerArenaMenuOnlineStub to the
 * player-1 object if that object has no menu of its own.
 */
using UnityEngine;
using System.Collections.Generic;

public class InputHandlerArenaMenu : MonoBehaviour {
    private string jumpAxis = string.Empty;
    private string moveAxis = string.Empty;
    private string vertAxis = string.Empty;

    private bool jumpPressed;
    private bool vertPressed;

    /// <summary>
    /// Index into menus and origColors; Update keeps it in 0..menuCount-1 by wrapping around.
    /// </summary>
    private int selectedMenuIdx;
    private int menuCount;
    private List<GameObject> menus;
    private GameObject winMenuBG;

    private Color selectedColor;
    private Color unselectedColor;
    private Color unselectedTextColor;
    private Color selectedTextColor;
    /// <summary>
    /// Plane colour each item had before highlighting, parallel to menus by index; restored when
    /// the highlight leaves that item.
    /// </summary>
    private List<Color> origColors;

    private AudioSource cursorAudio;
    private AudioSource confirmAudio;

    private int playerNumber;

    void Start() {
        // The cursor sound gets its own GameObject, which Exit destroys; the confirm sound is
        // added to this GameObject instead.
        GameObject temp = new GameObject("menuAudioObj");
        cursorAudio = temp.AddComponent<AudioSource>();
        cursorAudio.rolloffMode = AudioRolloffMode.Linear;
        cursorAudio.spread = 360;
        cursorAudio.loop = false;
        cursorAudio.clip = Resources.Load("Audio/cursor_move") as AudioClip;

        confirmAudio = gameObject.AddComponent<AudioSource>();
        confirmAudio.rolloffMode = AudioRolloffMode.Linear;
        confirmAudio.spread = 360;
        confirmAudio.loop = false;
        confirmAudio.clip = Resources.Load("Audio/confirm_style_2_001") as AudioClip;

        origColors = new List<Color>();
        selectedColor = Color.white;
        unselectedColor = new Color(0, 0, 0, 0);
        unselectedTextColor = Color.white;
        selectedTextColor = Color.black;

        // Takes its player number from the InputHandler on the same object, so that component must
        // be present before Start runs.
        playerNumber = gameObject.GetComponent<InputHandler>().playerNumber;
        Debug.Log("Victory menu player controller = " + playerNumber);

        // Starting as pressed makes both inputs wait for a zero reading before they act, so a jump
        // or direction held when the menu appears is ignored.
        jumpPressed = true;
        vertPressed = true;

        jumpAxis = MenuGlobals.jumpAxis[playerNumber - 1];
        moveAxis = MenuGlobals.moveAxis[playerNumber - 1];
        vertAxis = MenuGlobals.vertMoveAxis[playerNumber - 1];

        //create menuitems
        GameObject menuPrefab = Resources.Load("Prefabs/Menu/Arena/MenuItem") as GameObject;

        winMenuBG = Instantiate(Resources.Load("Prefabs/Menu/Arena/WinMenuBG")) as GameObject;

        menus = new List<GameObject>();
        // Layout is relative to the GUICam position. The background sits 200 units below the
        // corner and 1 unit further on z; the first item sits 82 below and each next one 118
        // lower, so item i is at corner y - 82 - 118*i.
        Vector3 winCornerLoc = GameObject.Find("GUICam").GetComponent<Camera>().transform.position
                               + new Vector3(0, 100, 150);

        Vector3 gap = new Vector3(0, -118, 0);

        winMenuBG.transform.position = winCornerLoc + new Vector3(0, -200, 1);
        winCornerLoc += new Vector3(0, -82, 0);

        //rematch
        menus.Add(Instantiate(menuPrefab) as GameObject);
        // Rematch starts selected: its plane's transparent colour is recorded in origColors before
        // the plane is turned white, and its text starts black.
        menus[menus.Count - 1].name = "RematchMenuItem";
        menus[menus.Count - 1].transform.FindChild("Text").GetComponent<TextMesh>().text = "Rematch";
        menus[menus.Count - 1].transform.FindChild("Text").GetComponent<TextMesh>().renderer.material.color = selectedTextColor;
        menus[menus.Count - 1].transform.position = winCornerLoc;
        menus[menus.Count - 1].transform.FindChild("Plane01").renderer.material = new Material(Shader.Find("Transparent/Diffuse"));
        menus[menus.Count - 1].transform.FindChild("Plane01").renderer.material.color = unselectedColor;
        origColors.Add(menus[menus.Count - 1].transform.FindChild("Plane01").renderer.material.color);
        menus[menus.Count - 1].transform.FindChild("Plane01").renderer.material.color = selectedColor;

        winCornerLoc += gap;

        //select character
        menus.Add(Instantiate(menuPrefab) as GameObject);
        menus[menus.Count - 1].name = "CharSelectMenuItem";
        menus[menus.Count - 1].transform.GetChild(1).GetComponent<TextMesh>().text = "Select Characters";
        menus[menus.Count - 1].transform.FindChild("Text").GetComponent<TextMesh>().renderer.material.color = unselectedTextColor;
        menus[menus.Count - 1].transform.position = winCornerLoc;
        menus[menus.Count - 1].transform.GetChild(1).GetComponent<TextMesh>().transform.position += new Vector3(8, 0, 0);
        menus[menus.Count - 1].transform.FindChild("Plane01").renderer.material = new Material(Shader.Find("Transparent/Diffuse"));
        menus[menus.Count - 1].transform.FindChild("Plane01").renderer.material.color = unselectedColor;
        origColors.Add(menus[menus.Count - 1].transform.FindChild("Plane01").renderer.material.color);

        winCornerLoc += gap;

        //main menu
        menus.Add(Instantiate(menuPrefab) as GameObject);
        menus[menus.Count - 1].name = "MainMenuMenuItem";
        menus[menus.Count - 1].transform.GetChild(1).GetComponent<TextMesh>().text = "Main Menu";
        menus[menus.Count - 1].transform.FindChild("Text").GetComponent<TextMesh>().renderer.material.color = unselectedTextColor;
        menus[menus.Count - 1].transform.position = winCornerLoc;
        menus[menus.Count - 1].transform.FindChild("Plane01").renderer.material = new Material(Shader.Find("Transparent/Diffuse"));
        menus[menus.Count - 1].transform.FindChild("Plane01").renderer.material.color = unselectedColor;
        origColors.Add(menus[menus.Count - 1].transform.FindChild("Plane01").renderer.material.color);

        selectedMenuIdx = 0;
        // With the three items above, menuCount is 3, and it bounds the wraparound in Update.
        menuCount = menus.Count;

        //create online stub
        if (Globals.onlineEnabled) {
            GameObject[] woot = GameObject.FindGameObjectsWithTag("Player");
            for (int i = 0; i < woot.Length; ++i) {
                if (woot[i].GetComponent<InputHandler>().playerNumber == 1) {
                    if (null == woot[i].GetComponent<InputHandlerArenaMenu>()) {
                        woot[i].AddComponent<InputHandlerArenaMenuOnlineStub>();
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Same diversion as InputHandler.TryLocalStub: for the player-1 menu, when the local online
    /// player is not 1, nonzero unstubbed axes are forwarded to that player. A true result means
    /// this frame's input is not used here.
    /// </summary>
    private bool TryLocalStub() {
        bool isStubbed = false;

        if (Globals.onlineEnabled && 1 == playerNumber && 1 != Globals.onlinePlayerNum) {
            bool stubbed = false;

            isStubbed = true;

            float jump = InputWrapper.GetAxis(jumpAxis, ref stubbed);

            if (stubbed) {
                isStubbed = false;
            }

            if (0 != jump && false == stubbed) {
                isStubbed = true;
                InputWrapper.StubInputLocal(jumpAxis.Substring(0, jumpAxis.Length - 1), Globals.onlinePlayerNum, jump);
            }

            float move = InputWrapper.GetAxis(moveAxis, ref stubbed);

            if (stubbed) {
                isStubbed = false;
            }

            if (0 != move && false == stubbed) {
                isStubbed = true;
                InputWrapper.StubInputLocal(moveAxis.Substring(0, moveAxis.Length - 1), Globals.onlinePlayerNum, move);
            }

            float vert = InputWrapper.GetAxis(vertAxis, ref stubbed);

            if (stubbed) {
                isStubbed = false;
            }

            if (0 != vert && false == stubbed) {
                isStubbed = true;
                InputWrapper.StubInputLocal(vertAxis.Substring(0, vertAxis.Length - 1), Globals.onlinePlayerNum, vert);
            }
        }

        if (isStubbed) {
            Debug.Log("Discarding input for player " + Globals.onlinePlayerNum);
        }

        return isStubbed;
    }

    void Update() {
        bool isStubbed = false;

        // Clearing both flags after a diverted frame lets the next undiverted frame act on an axis
        // that is already nonzero, without waiting for a release.
        if (TryLocalStub()) {
            jumpPressed = false;
            vertPressed = false;
            return;
        }

        // jumpPressed is not set here, but every case in the switch disables this component, so
        // Update stops after one confirm. An unstubbed press is also sent online as JUMP 1, and
        // timeScale is reset to 1 before the scene change.
        if (false == jumpPressed && InputWrapper.GetAxisRaw(jumpAxis, ref isStubbed) > 0) {
            Utility.PlaySFX(confirmAudio, 1.0f);
            if (!isStubbed && Globals.onlineEnabled) {
                MultiPlayerCommon.SendOnlineInput(MultiPlayerCommon.input_ids.JUMP, 1.0f);
            }
            Time.timeScale = 1.0f; //just in case

            // Case 0 reloads the current scene by name; cases 1 and 2 load by index from
            // MenuGlobals.SceneSelectEnum. Every case passes confirmAudio to Utility.LoadLevel.
            switch (selectedMenuIdx) {
                case 0: //rematch
                    Utility.LoadLevel(Application.loadedLevelName, confirmAudio);
                    enabled = false;
                    break;
                case 1: //select char
                    Utility.LoadLevel((int)MenuGlobals.SceneSelectEnum.ScenePlayerSelect, confirmAudio);
                    enabled = false;
                    break;
                case 2: //main menu
                    Utility.LoadLevel((int)MenuGlobals.SceneSelectEnum.SceneMainMenu, confirmAudio);
                    enabled = false;
                    break;
            }
        }
        else if (InputWrapper.GetAxisRaw(jumpAxis, ref isStubbed) == 0) {
            jumpPressed = false;
        }

        isStubbed = false;

        // A direction moves the highlight one step per press, then waits for the vertical axis to
        // return to zero. Negative goes to the lower index (the item drawn above), positive to the
        // higher; from Rematch (0), negative gives -1, which wraps to 2, Main Menu.
        if (false == vertPressed) {
            if (InputWrapper.GetAxisRaw(vertAxis, ref isStubbed) < 0) {
                Utility.PlaySFX(cursorAudio, 1.0f);
                if (!isStubbed && Globals.onlineEnabled) {
                    MultiPlayerCommon.SendOnlineInput(MultiPlayerCommon.input_ids.VERT, -1.0f);
                }
                vertPressed = true;

                // The old item gets its recorded plane colour and white text back before the index
                // changes; then the new item is painted white with black text.
                menus[selectedMenuIdx].transform.FindChild("Plane01").renderer.material.color = origColors[selectedMenuIdx];
                menus[selectedMenuIdx].transform.FindChild("Text").GetComponent<TextMesh>().renderer.material.color = unselectedTextColor;

                --selectedMenuIdx;
                if (selectedMenuIdx < 0) {
                    selectedMenuIdx = menuCount - 1;
                }

                menus[selectedMenuIdx].transform.FindChild("Plane01").renderer.material.color = selectedColor;
                menus[selectedMenuIdx].transform.FindChild("Text").GetComponent<TextMesh>().renderer.material.color = selectedTextColor;
            }
            else if (InputWrapper.GetAxisRaw(vertAxis, ref isStubbed) > 0) {
                Utility.PlaySFX(cursorAudio, 1.0f);
                if (!isStubbed && Globals.onlineEnabled) {
                    MultiPlayerCommon.SendOnlineInput(MultiPlayerCommon.input_ids.VERT, 1.0f);
                }
                vertPressed = true;

                menus[selectedMenuIdx].transform.FindChild("Plane01").renderer.material.color = origColors[selectedMenuIdx];
                menus[selectedMenuIdx].transform.FindChild("Text").GetComponent<TextMesh>().renderer.material.color = unselectedTextColor;

                ++selectedMenuIdx;
                if (selectedMenuIdx >= menuCount) {
                    selectedMenuIdx = 0;
                }

                menus[selectedMenuIdx].transform.FindChild("Plane01").renderer.material.color = selectedColor;
                menus[selectedMenuIdx].transform.FindChild("Text").GetComponent<TextMesh>().renderer.material.color = selectedTextColor;
            }
        }
        else if (InputWrapper.GetAxisRaw(vertAxis, ref isStubbed) == 0) {
            // Reached only while vertPressed is true, so this zero reading is the release that
            // re-arms navigation.
            vertPressed = false;
        }
    }

    /// <summary>
    /// Destroys the items from last to first, then the background, the cursor sound's GameObject
    /// and finally this component. The confirm AudioSource is a component on this GameObject and is
    /// not destroyed here.
    /// </summary>
    public void Exit() {
        for (int i = menus.Count - 1; i >= 0; --i) {
            Debug.Log("Destroying menu " + i);
            Destroy(menus[i]);
        }
        
        Destroy(winMenuBG);
        Destroy(cursorAudio.gameObject);
        Destroy(this);
    }
}
