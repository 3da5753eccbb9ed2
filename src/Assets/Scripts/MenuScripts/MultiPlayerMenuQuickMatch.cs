/*
 * Quick-match setup menu. Start turns online mode off, closes any open socket, fills in default
 * match settings in Globals, and caches the menu rows, arrow selectors and text meshes it finds by
 * name in the scene. On each frame, Update reads the horizontal menu axis. On a fresh push it
 * changes the setting of the highlighted row: stock count or time, player count, or arena mode. It
 * then passes the same horizontal value to UpdateSelectedMenuItem, which moves the highlight up or
 * down and handles confirm. Settings are written straight into Globals, where the search scene
 * reads them to build its request.
 */
using UnityEngine;
using System.Collections.Generic;

public class MultiPlayerMenuQuickMatch : MonoBehaviour {
	
	/// <summary>
	/// Index into menus: 0 is stock or time, 1 is player count, 2 is arena mode, 3 is search and 4
	/// is back. Values 0 and 1 also index textBGs.
	/// </summary>
	int selectedIndex;
	int menuCount;
	
	/// <summary>
	/// Colour of the highlighted row's Plane01 before it was turned white. It is put back when the
	/// highlight leaves, and textBGs also use it as their unselected colour.
	/// </summary>
	Color origColor;
	Color selectedColor;
	
	List<GameObject> menus;
	
	GameObject leftStockSelector;
	GameObject rightStockSelector;
	GameObject leftPlayerCountSelector;
	GameObject rightPlayerCountSelector;
	GameObject leftAICountSelector;
	GameObject rightAICountSelector;
	GameObject leftArenaModeSelector;
	GameObject rightArenaModeSelector;
	
	/// <summary>
	/// Press latches. Each is set on the first non-zero frame of its axis and cleared only when the
	/// axis reads zero, so holding a direction changes a value once.
	/// </summary>
	bool pressedH;
	bool pressedV;
	
	TextMesh playerCountText;
	TextMesh stockCountText;

    AudioSource cursorAudio;
    AudioSource confirmAudio;

	/// <summary>
	/// Both lists are indexed by (int)Globals.ArenaMode, so their order must match the enum's
	/// values 0 to 2. The first labels the mode row, and the second relabels row 0.
	/// </summary>
	List<string> arenaModesText;
	List<string> arenaModesText2;

	List<GameObject> textBGs;

	Material selectedMaterial;
	
	void Start () 
	{
		// Coming back from the search scene leaves the socket open, so it is closed here and
		// online mode is switched off.
		Globals.onlineEnabled = false;
		MultiPlayerCommon.CloseSocket ();

		MenuGlobals.Initialize();

		// selectedMaterial is swapped onto a confirmed row just before its scene loads.
		Texture2D selected = Resources.Load("Textures/Menu/arena_menu_item_bg2") as Texture2D;
		
		selectedMaterial = new Material(Shader.Find("Transparent/Diffuse"));
		selectedMaterial.mainTexture = selected;

		// Initial values
		if(Globals.arenaTime == 0.0f)
			Globals.arenaTime = 60.0f;

		arenaModesText = new List<string>();
		arenaModesText.Add("Survival");
		arenaModesText.Add("Timed");
		arenaModesText.Add("Both");

		arenaModesText2 = new List<string>();
		arenaModesText2.Add("Stock Count");
		arenaModesText2.Add("Time");
		arenaModesText2.Add("Both");
		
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
		
		menus = new List<GameObject>();
		
		pressedH = false;
		pressedV = false;
		
		selectedIndex = 0;
		
		selectedColor = Color.white;
		// The order of these Add calls gives selectedIndex its meaning in Update's switch and in
		// the textBGs lookup.
		menus.Add(GameObject.Find("StockSelect"));
		menus.Add(GameObject.Find("PlayerCountSelect"));
		menus.Add(GameObject.Find("ArenaModeSelect"));
		menus.Add(GameObject.Find("SearchSelect"));
		menus.Add(GameObject.Find("BackSelect"));
		
		menuCount = menus.Count;

		leftStockSelector = GameObject.Find("LeftSelector1");
		leftPlayerCountSelector = GameObject.Find("LeftSelector2");
		leftAICountSelector = GameObject.Find("LeftSelector3");		
		leftArenaModeSelector = GameObject.Find("LeftSelector4");
		
		rightStockSelector = GameObject.Find("RightSelector1");
		rightPlayerCountSelector = GameObject.Find("RightSelector2");
		rightAICountSelector = GameObject.Find("RightSelector3");
		rightArenaModeSelector = GameObject.Find("RightSelector4");

		playerCountText = GameObject.Find("PlayerCountText").GetComponent<TextMesh>();
		stockCountText = GameObject.Find("StockText").GetComponent<TextMesh>();
		
		// The colour is read before being overwritten, because row 0 starts highlighted.
		origColor = menus[selectedIndex].transform.FindChild("Plane01").renderer.material.color;
		menus[selectedIndex].transform.FindChild("Plane01").renderer.material.color = selectedColor;
		
		// Initial values
		if(Globals.stockCount == 0)
			Globals.stockCount = 4;
		
		// Player count is raised to at least 2, and aiCount is reset to 0 each time this menu
		// opens.
		if(Globals.playerCount < 2)
			Globals.playerCount = 2;
		
		Globals.aiCount = 0;
		
		playerCountText.text = Globals.playerCount + "";
		stockCountText.text = Globals.stockCount + "";
		
		textBGs = new List<GameObject>();
		
		textBGs.Add(GameObject.Find("StockTextBG"));
		textBGs.Add(GameObject.Find("PlayerCountTextBG"));
		
		// Both backgrounds start unselected. Update turns the current row's background white.
		foreach(GameObject obj in textBGs)
			obj.renderer.material.color = origColor;
	}

	void Update () 
	{
		bool button = false;
		
		float hDir = Utility.GetMenuHorizontalAxis(MenuGlobals.moveAxis[0],ref button);
		
		// The current background is reset before selectedIndex can change, so a row left behind
		// does not stay white. It is whitened again at the end of Update. Rows 3 and 4 have no
		// background.
		if(selectedIndex < textBGs.Count)
			textBGs[selectedIndex].renderer.material.color = origColor;

		// Dead zone: for example, a reading of 0.2 counts as centred and also releases pressedH.
		if(Mathf.Abs(hDir) < 0.35f)
		{
			hDir = 0.0f;
		}
		if(!pressedH)
		{
			if(hDir != 0.0f)
			{
				pressedH = true;
				
				switch(selectedIndex)
				{
				case 0:
					// Row 0 edits stock or time depending on the mode. In any other mode, such as
					// Both, pushing left or right on it changes nothing.
					switch(Globals.ArenaMode)
				{
					case Globals.ArenaModeEnum.SURVIVAL:
						UpdateStockCount(hDir);
						break;
					case Globals.ArenaModeEnum.TIMED:
						UpdateTimeCount(hDir);
						break;
				}
					break;
				case 1:
					UpdatePlayerCount(hDir);
					break;
				case 2:
					UpdateArenaMode(hDir);
					break;
				default:
					break;
				}
			}
		}
		if(hDir == 0.0f)
			pressedH = false;
		
		// hDir is passed on so that diagonal input with a stronger horizontal part does not also
		// move the highlight.
		UpdateSelectedMenuItem(hDir);
		
		playerCountText.text = Globals.playerCount+"";
		
		if(selectedIndex < textBGs.Count)
			textBGs[selectedIndex].renderer.material.color = selectedColor;
	}

    /// <summary>
    /// Row 0 in timed mode. It reuses the stock arrows, steps by 10 seconds and never goes below
    /// 10, with no upper limit. For example, 10 minus 10 gives 0, which is raised back to 10.
    /// </summary>
    void UpdateTimeCount(float hDir)
    {
        Utility.PlaySFX(cursorAudio, 1.0f);

        if (hDir > 0.0f)
        {
            rightStockSelector.transform.FindChild("Plane01").GetComponent<Flash>().DoFlash(
                rightStockSelector.transform.FindChild("Plane01").gameObject.renderer.material.color);

            Globals.arenaTime += 10;
        }
        else
        {
            leftStockSelector.transform.FindChild("Plane01").GetComponent<Flash>().DoFlash(
                	leftStockSelector.transform.FindChild("Plane01").gameObject.renderer.material.color);

            Globals.arenaTime -= 10;
            if (Globals.arenaTime < 10)
                Globals.arenaTime = 10;
        }

        int secsLeft = (int)Globals.arenaTime;
		// Shown as minutes and zero-padded seconds. For example, 70 gives 70/60 = 1 and 70%60 =
		// 10, shown as "1:10". A value of 65 would show as "1:05".
		stockCountText.text = secsLeft/60+":"+(secsLeft%60 < 10 ? "0" : "")+secsLeft%60;
    }

	/// <summary>
	/// Cycles the mode. Going above 2 wraps to SURVIVAL, and going below 0 wraps to
	/// ArenaModeEnum.LAST.
	/// </summary>
	void UpdateArenaMode(float hDir)
		{
				Utility.PlaySFX(cursorAudio,1.0f);
				
				if(hDir > 0.0f)
				{
						rightArenaModeSelector.transform.FindChild("Plane01").GetComponent<Flash>().DoFlash(
								rightArenaModeSelector.transform.FindChild("Plane01").gameObject.renderer.material.color);
						
						Globals.ArenaMode ++;
						if((int)Globals.ArenaMode > 2)
								Globals.ArenaMode = Globals.ArenaModeEnum.SURVIVAL;
				}
				else
				{
						leftArenaModeSelector.transform.FindChild("Plane01").GetComponent<Flash>().DoFlash(
								leftArenaModeSelector.transform.FindChild("Plane01").gameObject.renderer.material.color);
						
						Globals.ArenaMode --;
						if((int)Globals.ArenaMode < 0)
								Globals.ArenaMode = Globals.ArenaModeEnum.LAST;
				}
				
				// selectedIndex is 2 when this runs. Row 0's label also changes to say whether it
				// now edits stock or time.
				menus[selectedIndex].transform.FindChild("Text").GetComponent<TextMesh>().text = arenaModesText[(int)Globals.ArenaMode];
				menus[0].transform.FindChild("Text").GetComponent<TextMesh>().text = arenaModesText2[(int)Globals.ArenaMode];

		Debug.Log ("select val = " + arenaModesText2[(int)Globals.ArenaMode]);
				
				// Make this display the appropriate text
				switch(Globals.ArenaMode)
				{
				case Globals.ArenaModeEnum.SURVIVAL:
						stockCountText.text = Globals.stockCount + "";
						break;
				case Globals.ArenaModeEnum.TIMED:
						int secsLeft = (int)Globals.arenaTime;
						stockCountText.text = secsLeft/60+":"+(secsLeft%60 < 10 ? "0" : "")+secsLeft%60;
						break;
				}
		}
	
	void UpdateSelectedMenuItem(float hDir)
	{
		bool vertKeyPressed = false;
		
		float vDir = InputWrapper.GetAxis(MenuGlobals.vertMoveAxis[0],ref vertKeyPressed);
		
		// don't clobber if horizontal was pressed
		if(Mathf.Abs(hDir) > Mathf.Abs(vDir))
			vDir = 0.0f;
		
		if(!pressedV)
		{
			if(vDir != 0.0f)
			{
				Utility.PlaySFX(cursorAudio,1.0f);
				pressedV = true;
				menus[selectedIndex].transform.FindChild("Plane01").renderer.material.color = origColor;
				// A positive vDir moves to the next row in menus, and a negative one to the
				// previous row.
				if(vDir > 0.0f)
					selectedIndex ++;
				else
					selectedIndex --;
				
				// Wraps at both ends. For example, 4 plus 1 gives 0, and 0 minus 1 gives menuCount
				// - 1, which is 4.
				if(selectedIndex >= menuCount)
					selectedIndex = 0;
				else if(selectedIndex < 0)
					selectedIndex = menuCount - 1;
				
				origColor = menus[selectedIndex].transform.FindChild("Plane01").renderer.material.color;
				menus[selectedIndex].transform.FindChild("Plane01").renderer.material.color = selectedColor;
			}
		}
		if(vDir == 0.0f)
			pressedV = false;
		
			// Confirm plays its sound on every row, but only Search and Back load a scene.
			// Disabling this component stops Update from running, so confirm cannot fire again
			// while the scene loads.
			if(InputWrapper.GetAxis(MenuGlobals.jumpAxis[0],ref vertKeyPressed) != 0)
		{
			Utility.PlaySFX(confirmAudio,1.0f);
				if(menus[selectedIndex].name == "SearchSelect")
			{
				menus [selectedIndex].transform.FindChild ("Plane01").renderer.material = selectedMaterial;
				Utility.LoadLevel((int)MenuGlobals.SceneSelectEnum.SceneQuickPlaySearch,confirmAudio);
				this.enabled = false;
			}
				else if(menus[selectedIndex].name == "BackSelect")
				{
				menus [selectedIndex].transform.FindChild ("Plane01").renderer.material = selectedMaterial;
				Utility.LoadLevel((int)MenuGlobals.SceneSelectEnum.SceneMultiPlayerOptions,confirmAudio);
				this.enabled = false;
				}				
			}
		}
	
    /// <summary>
    /// Cycles from 2 up to maxPlayers, then lowers aiCount so that players plus AI never exceed
    /// maxPlayers. For example, with maxPlayers 4, pushing right at 4 gives 2.
    /// </summary>
    void UpdatePlayerCount(float hDir)
    {
        Utility.PlaySFX(cursorAudio, 1.0f);

        if (hDir > 0.0f)
        {
            rightPlayerCountSelector.transform.FindChild("Plane01").GetComponent<Flash>().DoFlash(
                rightPlayerCountSelector.transform.FindChild("Plane01").gameObject.renderer.material.color);

            Globals.playerCount++;
            if (Globals.playerCount > Globals.maxPlayers)
                Globals.playerCount = 2;
        }
        else
        {
            leftPlayerCountSelector.transform.FindChild("Plane01").GetComponent<Flash>().DoFlash(
                leftPlayerCountSelector.transform.FindChild("Plane01").gameObject.renderer.material.color);

            Globals.playerCount--;
            if (Globals.playerCount < 2)
                Globals.playerCount = Globals.maxPlayers;
        }

        if (Globals.aiCount + Globals.playerCount > Globals.maxPlayers)
            Globals.aiCount = Globals.maxPlayers - Globals.playerCount;

        playerCountText.text = Globals.playerCount + "";
    }

    /// <summary>
    /// Cycles from 1 up to maxStockCount. For example, pushing left at 1 gives maxStockCount.
    /// </summary>
    void UpdateStockCount(float hDir)
    {
        Utility.PlaySFX(cursorAudio, 1.0f);

        if (hDir > 0.0f)
        {
            rightStockSelector.transform.FindChild("Plane01").GetComponent<Flash>().DoFlash(
                		rightStockSelector.transform.FindChild("Plane01").gameObject.renderer.material.color);

            Globals.stockCount++;
            if (Globals.stockCount > Globals.maxStockCount)
                Globals.stockCount = 1;
        }
        else
        {
            leftStockSelector.transform.FindChild("Plane01").GetComponent<Flash>().DoFlash(
                	leftStockSelector.transform.FindChild("Plane01").gameObject.renderer.material.color);

            Globals.stockCount--;
            if (Globals.stockCount < 1)
                Globals.stockCount = Globals.maxStockCount;
        }

        stockCountText.text = Globals.stockCount + "";
    }
}
