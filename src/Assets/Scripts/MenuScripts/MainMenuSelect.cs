/*
 * Drives the title menu: Start sets up menu data, hides every highlight plane except the first
 * entry's, builds two sound sources and resets online state. Update then reads menu input each
 * frame to move the highlight and, on confirm, loads a scene or quits according to the highlighted
 * index. Two latch flags make each press act once until the input returns to zero. The order of
 * the selector objects in the list fixes which index each switch case handles.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainMenuSelect : MonoBehaviour {
	/// <summary>
	/// Selector objects in index order; selectedIdx 0 to 3 maps to the switch cases in Update.
	/// </summary>
	List<GameObject> menus;
	int selectedIdx;
	int menuCount;

	Color origColor;
	Color selectedColor;

	Material origMaterial;
	Material selectedMaterial;

	/// <summary>
	/// Each latch is set on the frame its input acts and cleared only when that input reads zero,
	/// so a held input triggers once.
	/// </summary>
	bool pressedDown;
	bool pressedSelect;

	AudioSource cursorAudio;
	AudioSource confirmAudio;

	// Use this for initialization
	void Start () {
		// Must run before Update reads the axis lists that Initialize fills.
		MenuGlobals.Initialize();
		GameObject.Find("Ultimate_Text").GetComponent<MainMenuIntro>().DoMenuIntro();

		selectedIdx = 0;
		
		selectedColor = Color.white;
		
		pressedDown = false;
		pressedSelect = false;

		Texture2D selected = Resources.Load("Textures/Menu/Title/main_menu_selected") as Texture2D;

		selectedMaterial = new Material(Shader.Find("Transparent/Diffuse"));
		selectedMaterial.mainTexture = selected;

		menus = new List<GameObject>();
		menus.Add(GameObject.Find("FightSelector"));
		menus.Add(GameObject.Find("OnlineSelector"));
		menus.Add(GameObject.Find("OptionsSelector"));
		menus.Add(GameObject.Find("ExitSelector"));
		menuCount = menus.Count;

		//disable unselected
		for(int i=1;i<menus.Count;i++)
		{
			menus[i].transform.FindChild("Plane01").renderer.enabled = false;
		}

		cursorAudio = gameObject.AddComponent<AudioSource>();
		cursorAudio.rolloffMode = AudioRolloffMode.Linear;
		cursorAudio.spread = 360.0f;
		cursorAudio.loop = false;
		cursorAudio.clip = Resources.Load("Audio/cursor_move") as AudioClip;

		confirmAudio = gameObject.AddComponent<AudioSource>();
		confirmAudio.rolloffMode = AudioRolloffMode.Linear;
		confirmAudio.spread = 360.0f;
		confirmAudio.loop = false;
		confirmAudio.clip = Resources.Load("Audio/confirm_style_2_001") as AudioClip;

		menus[selectedIdx].transform.FindChild("Plane01").GetComponent<CursorGleam>().DoGleam();
		menus[selectedIdx].transform.FindChild("Plane01").GetComponent<Flash>().DoFlash(Color.white);

 		Globals.onlineEnabled = false;
		MultiPlayerCommon.CloseSocket();
	}
	
	// Update is called once per frame
	void Update () {
	
		bool vertKeyPressed = false;

		// Both axes add into one value, so either one moves the cursor; a positive sum advances
		// and a negative sum goes back.
		float movement = Utility.GetMenuHorizontalAxis(MenuGlobals.moveAxis[0],ref vertKeyPressed);
		movement += InputWrapper.GetAxis(MenuGlobals.vertMoveAxis[0],ref vertKeyPressed);

		if( movement != 0  && !pressedDown)
		{
			Utility.PlaySFX(cursorAudio,1.0f);
			pressedDown = true;
			menus[selectedIdx].transform.FindChild("Plane01").renderer.enabled = false;
			if(movement > 0.0f)
				selectedIdx ++;
			else
				selectedIdx --;
			
			// Wraps around the four entries: from 3 a step forward gives 4 and resets to 0, and
			// from 0 a step back gives -1 and becomes 3.
			if(selectedIdx >= menuCount)
				selectedIdx = 0;
			else if(selectedIdx < 0)
				selectedIdx = menuCount - 1;
			
			menus[selectedIdx].transform.FindChild("Plane01").renderer.enabled = true;
			menus[selectedIdx].transform.FindChild("Plane01").GetComponent<CursorGleam>().DoGleam();
			menus[selectedIdx].transform.FindChild("Plane01").GetComponent<Flash>().DoFlash(Color.white);
		}

		if( movement == 0)
			pressedDown = false;
		
		if(InputWrapper.GetAxis(MenuGlobals.jumpAxis[0],ref vertKeyPressed) != 0  && !pressedSelect)
		{
			Utility.PlaySFX(confirmAudio,1.0f);
			pressedSelect = true;
			switch(selectedIdx)
			{
            case 0: //Starts Arena mode
            Utility.LoadLevel ((int)MenuGlobals.SceneSelectEnum.SceneArenaOptions,confirmAudio);
            this.enabled = false;
            break;
            case 1: //Online
            Utility.LoadLevel ((int)MenuGlobals.SceneSelectEnum.SceneMultiPlayerOptions,confirmAudio);
            break;
            case 2: //Options
            Utility.LoadLevel ((int)MenuGlobals.SceneSelectEnum.SceneGameOptions,confirmAudio);
            break;                        
            case 3: //exits game
            // Closes the shared socket, if one exists, before quitting.
            if(Globals.sock != null)
                Globals.sock.Close();
            Application.Quit();
            break;
            }
        }
		if(InputWrapper.GetAxis(MenuGlobals.jumpAxis[0],ref vertKeyPressed) == 0)
			pressedSelect = false;
        }
}
