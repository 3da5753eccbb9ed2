/*
 * Runs an options screen whose rows are music volume, effects volume, difficulty and back. Start
 * loads sounds and the confirm material, fills in a few Globals defaults, finds the rows, arrows
 * and text meshes, and shows the current values. Each Update applies a dead zone and auto-repeat
 * timing to the horizontal axis and lets the highlighted row change its value in Globals. It then
 * passes that value to UpdateSelectedMenuItem for vertical movement and confirm, rebuilds the
 * three value texts and tints the selected row's text background. The pressedH and pressedV
 * latches and the hold timers are shared by Update and the three value-changing methods.
 */
using UnityEngine;
using System.Collections.Generic;

public class OptionsSelect : MonoBehaviour 
{
	int selectedIndex;
	int menuCount;
	Color origColor;
	Color selectedColor;
	
	List<GameObject> menus;
	
	GameObject leftMusicSelector;
	GameObject rightMusicSelector;
	GameObject leftSfxSelector;
	GameObject rightSfxSelector;
	GameObject leftDifficultySelector;
	GameObject rightDifficultySelector;	
	
	bool	pressedH;
	bool	pressedV;	
	
	TextMesh	sfxText;
	TextMesh	musicText;
	TextMesh	difficultyText;

	AudioSource		cursorAudio;
	AudioSource		confirmAudio;
	Material selectedMaterial;
	
	/// <summary>
	/// Auto-repeat timing: holdStartTime is the delay before repeating starts, and holdTime is the
	/// minimum gap before the latch is released again.
	/// </summary>
	float holdTime = 0.02f;
	float holdStartTime = 0.5f;
	float holdTimer;
	float holdStartTimer;	
	/// <summary>
	/// holding means a repeat gap is being timed. startHolding means the axis has been non-zero
	/// since holdStartTimer.
	/// </summary>
	bool holding;
	bool startHolding;
	
	/// <summary>
	/// Backgrounds match the first three rows only, so the back row (index 3) has none and each use
	/// checks selectedIndex against Count.
	/// </summary>
	List<GameObject> textBGs;
	Color selectedTextColor;
	
	/// <summary>
	/// Indexed by (int)Globals.difficulty, which UpdateDifficulty keeps at 0 or 1.
	/// </summary>
	string[] difficulties = {"Casul", "Serus Fase"};
	
	// Use this for initialization
	void Start () 
	{
		MenuGlobals.Initialize();
		
		selectedTextColor = Color.yellow;
		Texture2D		newTexture = Resources.Load("Textures/Menu/arena_menu_item_bg2") as Texture2D;
		selectedMaterial = new Material(Shader.Find("Transparent/Diffuse"));
		selectedMaterial.mainTexture = newTexture;			
		
		// A zero arena time is taken as unset and given a default of 60.
		if (Globals.arenaTime == 0.0f)
		{
			Globals.arenaTime = 60.0f;	
		}
		
		holding = false;
		startHolding = false;
		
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
		
		menus.Add(GameObject.Find("MusicSelector"));
		menus.Add(GameObject.Find("SFXSelector"));
		menus.Add(GameObject.Find("DifficultySelector"));
		menus.Add(GameObject.Find("BackSelect"));
		
		menuCount = menus.Count;
		
		leftMusicSelector = GameObject.Find("LeftSelector1");
		leftSfxSelector = GameObject.Find("LeftSelector2");
		
		rightMusicSelector = GameObject.Find("RightSelector1");
		rightSfxSelector = GameObject.Find("RightSelector2");

		leftDifficultySelector = GameObject.Find("LeftSelector3");
		rightDifficultySelector = GameObject.Find("RightSelector3");		
		
		sfxText = GameObject.Find("SFXText").GetComponent<TextMesh>();
		musicText = GameObject.Find("MusicText").GetComponent<TextMesh>();
		difficultyText = GameObject.Find("DifficultyText").GetComponent<TextMesh>();
		
		origColor = (menus[selectedIndex].transform.FindChild("Plane01")).renderer.material.color;
		((menus[selectedIndex].transform.FindChild("Plane01")).renderer.material.color) = selectedColor;
		
		// A zero stock count is taken as first use and seeds player, AI and stock defaults.
		if (Globals.stockCount == 0)
		{
			Globals.aiCount = 1;
			Globals.playerCount = 1;
			Globals.stockCount = 4;
		}
		
		sfxText.text = (Globals.sfxVolume).ToString() + "%";
		musicText.text = (Globals.musicVolume).ToString() + "%";
		
		difficultyText.text = difficulties[(int)Globals.difficulty];
		
		textBGs = new List<GameObject>();
		textBGs.Add(GameObject.Find("MusicTextBG"));
		textBGs.Add(GameObject.Find("SFXTextBG"));
		textBGs.Add(GameObject.Find("DifficultyTextBG"));
		
		foreach (GameObject go in textBGs)
		{
			// Backgrounds start in the colour saved from the first row.
			go.renderer.material.color = origColor;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		bool		useMouse = false;
		float 		inAxisValue = Utility.GetMenuHorizontalAxis(MenuGlobals.moveAxis[0], ref useMouse);
	
		// Clear the tint on the current background now, because selectedIndex may change below.
		// The tint is reapplied at the end of Update.
		if (selectedIndex < textBGs.Count)
		{
			(textBGs[selectedIndex]).renderer.material.color = origColor;
		}		
		
		// Dead zone: an axis value under 0.35 in either direction counts as released.
		if (Mathf.Abs(inAxisValue) < 0.35f)
		{
			inAxisValue = 0.0f;	
		}
		
		if (inAxisValue == 0.0f)
		{	
			startHolding = false;
			holding = false;
		}			
		else if (startHolding == false)
		{
			startHolding = true;			
			holdStartTimer = Time.time;					
		}
		else if (startHolding == true)
		{
			// Traced at 60 frames per second (about 16.7 ms a frame) once 0.5 s has passed: one
			// frame starts the gap timer, two frames later 33 ms exceeds 0.02 s, the latch drops
			// and a step applies, and then the cycle restarts. That gives roughly one step every
			// three frames.
			if (Time.time - holdStartTimer > holdStartTime)
			{
				if (holding == false)
				{
					holdTimer = Time.time;
					holding = true;
				}
				else if (Time.time - holdTimer > holdTime)
				{
					pressedH = false;
					holding = false;
				}
			}
		}
		
		// A value changes only when the latch is clear: on the first press, or when the repeat
		// logic above has released it.
		if (!pressedH && inAxisValue != 0)
		{
			pressedH = true;
			
			// The back row has no case, so horizontal input does nothing there.
			switch (selectedIndex)
			{
				//music volume
				case 0:
				{
					UpdateMusicVolume(inAxisValue);
					break;
				}
				//sfx volume
				case 1:
				{
					UpdateSFXVolume(inAxisValue);
					break;
				}
				//difficulty
				case 2:
				{
					UpdateDifficulty(inAxisValue);
					break;
				}
			}						
		}		
		
		if (inAxisValue == 0.0f)
		{
			pressedH = false;
		}		
		
		// Passing the horizontal value lets vertical movement be ignored when horizontal input is
		// stronger.
		UpdateSelectedMenuItem(inAxisValue);

		// Texts are rebuilt from Globals every frame, which replaces anything written to them
		// earlier in the frame.
		musicText.text = (Globals.musicVolume).ToString() + "%";
		sfxText.text = (Globals.sfxVolume).ToString() + "%";
		difficultyText.text = difficulties[(int)Globals.difficulty];
		
		if (selectedIndex < textBGs.Count)
		{
			(textBGs[selectedIndex]).renderer.material.color = selectedColor;
		}
	}
	
	void UpdateSelectedMenuItem(float hDir)
	{
		bool	useMouse = false;
		float vDir = InputWrapper.GetAxis(MenuGlobals.vertMoveAxis[0], ref useMouse);
		
		if (Mathf.Abs(hDir) > Mathf.Abs(vDir))
		{
			vDir = 0.0f;	
		}
		
		if (!pressedV && vDir != 0)
		{
			Utility.PlaySFX(cursorAudio, 1.0f);
				
			pressedV = true;
	
			GameObject select = (menus[selectedIndex].transform.FindChild("Plane01")).gameObject;
			select.renderer.material.color = origColor;
			
			if (vDir > 0)
			{
				selectedIndex++;	
			}
			else
			{
				selectedIndex--;
			}
			
			if (selectedIndex >= menuCount)
			{
				selectedIndex = 0;
			}
			else if (selectedIndex < 0)
			{
				selectedIndex = menuCount - 1;
			}
			
			select = (menus[selectedIndex].transform.FindChild("Plane01")).gameObject;
			origColor = select.renderer.material.color;
			select.renderer.material.color = selectedColor;
			// Each row's Plane01 must carry a Flash component, or GetComponent returns null here.
			select.GetComponent<Flash>().DoFlash(select.renderer.material.color);
		}
		
		if (vDir == 0.0f)
		{
			pressedV = false;
		}
		
		// Only the back row responds to confirm, and the confirm sound plays only in that case.
		if (	InputWrapper.GetAxis(MenuGlobals.jumpAxis[0], ref useMouse) != 0.0f)
		{
			GameObject select = menus[selectedIndex];
			if (select.name == "BackSelect")
			{
				Utility.PlaySFX(confirmAudio, 1.0f);
				
				((select.transform.Find("Plane01")).renderer.material) = selectedMaterial;
				Utility.LoadLevel((int)MenuGlobals.SceneSelectEnum.SceneMainMenu, confirmAudio);
				enabled = false;
				((select.transform.FindChild("Text")).renderer.material.color) = selectedTextColor;
			}
		}
	}
	
	void UpdateDifficulty(float hDir)
	{
		// The sound plays on the first press and during the initial delay, but not on auto-repeat
		// steps. On the first press startHolding is already true with an elapsed time of 0, which
		// is at most 0.5.
		if (!startHolding || Time.time - holdStartTimer <= holdStartTime)
		{
			Utility.PlaySFX(cursorAudio, 1.0f);
		}
	
		if (hDir > 0)
		{
			(rightDifficultySelector.transform.FindChild("Plane01")).GetComponent<Flash>().DoFlash(((rightDifficultySelector.transform.FindChild("Plane01")).gameObject).renderer.material.color);		
			// Going past index 1 wraps to DIFFICULTY_EASY, and going below 0 wraps to
			// DIFFICULTY_HARD, so both directions cycle through the two entries.
			Globals.difficulty++;	
			
			if ((int)Globals.difficulty > 1)
			{
				Globals.difficulty = Globals.DifficultyEnum.DIFFICULTY_EASY;
			}
		}
		else
		{
			(leftDifficultySelector.transform.FindChild("Plane01")).GetComponent<Flash>().DoFlash(((leftDifficultySelector.transform.FindChild("Plane01")).gameObject).renderer.material.color);
			Globals.difficulty--;
			
			if ((int)Globals.difficulty < 0)
			{
				Globals.difficulty = Globals.DifficultyEnum.DIFFICULTY_HARD;
			}			
		}
	}

	void UpdateSFXVolume(float hDir)
	{
		if (!startHolding || Time.time - holdStartTimer <= holdStartTime)
		{
			Utility.PlaySFX(cursorAudio, 1.0f);
		}
	
		if (hDir > 0)
		{
			(rightSfxSelector.transform.FindChild("Plane01")).GetComponent<Flash>().DoFlash(((rightSfxSelector.transform.FindChild("Plane01")).gameObject).renderer.material.color);		
			Globals.sfxVolume++;	
			// Clamped to 0–100: at 100 a step right stays at 100, and at 0 a step left stays at 0.
			if (Globals.sfxVolume > 100)
			{
				Globals.sfxVolume = 100;
			}
		}
		else
		{
			(leftSfxSelector.transform.FindChild("Plane01")).GetComponent<Flash>().DoFlash(((leftSfxSelector.transform.FindChild("Plane01")).gameObject).renderer.material.color);
			Globals.sfxVolume--;
			if (Globals.sfxVolume < 0)
			{
				Globals.sfxVolume = 0;
			}			
		}
		
		if (Globals.playerCount == 1 && Globals.aiCount == 0)
		{
			Globals.aiCount = 1;
		}
		if (Globals.aiCount + Globals.playerCount > Globals.maxPlayers)
		{
			Globals.aiCount = Globals.maxPlayers - Globals.playerCount;
		}
		sfxText.text = (Globals.playerCount).ToString() + "";
	}
	
	void UpdateMusicVolume(float hDir)
	{
		if (!startHolding || Time.time - holdStartTimer <= holdStartTime)
		{
			Utility.PlaySFX(cursorAudio, 1.0f);
		}
	
		if (hDir > 0)
		{
			(rightMusicSelector.transform.FindChild("Plane01")).GetComponent<Flash>().DoFlash(((leftMusicSelector.transform.FindChild("Plane01")).gameObject).renderer.material.color);		
			Globals.musicVolume++;	
			// The same 0–100 clamp as the effects volume.
			if (Globals.musicVolume > 100)
			{
				Globals.musicVolume = 100;
			}
		}
		else
		{
			(leftMusicSelector.transform.FindChild("Plane01")).GetComponent<Flash>().DoFlash(((rightMusicSelector.transform.FindChild("Plane01")).gameObject).renderer.material.color);
			Globals.musicVolume--;
			if (Globals.musicVolume < 0)
			{
				Globals.musicVolume = 0;
			}
		}
		
		musicText.text = (Globals.stockCount).ToString() + "";
	}
}
