/*
 * Runs a three-item multiplayer menu. Start turns online mode off, closes the socket, creates the
 * cursor and confirm sounds and the confirm material, collects the items and highlights the first.
 * Each frame, the vertical axis moves a highlight that wraps around the list, and the jump axis
 * confirms the highlighted item. The highlight is the colour of each item's "Plane01" child, and
 * origColor keeps the colour to put back when the cursor leaves that item.
 */
using UnityEngine;
using System.Collections.Generic;

public class MultiplayerMenu1 : MonoBehaviour 
{
	int selectedIndex;
	int menuCount;
	Color origColor;
	Color selectedColor;
	
	/// <summary>
	/// Items are added in on-screen order, and selectedIndex indexes this list.
	/// </summary>
	List<GameObject> menus;
	
	bool	pressedH;
	/// <summary>
	/// Latch so a held stick moves the cursor one step only; it clears once the vertical axis reads
	/// zero.
	/// </summary>
	bool	pressedV;
	
	AudioSource		cursorAudio;
	AudioSource		confirmAudio;
	Material selectedMaterial;
	
	// Use this for initialization
	void Start () 
	{
		Globals.onlineEnabled = false;
		MultiPlayerCommon.CloseSocket();
		MenuGlobals.Initialize();	

		Texture2D		newTexture = Resources.Load("Textures/Menu/arena_menu_item_bg2") as Texture2D;
		selectedMaterial = new Material(Shader.Find("Transparent/Diffuse"));
		selectedMaterial.mainTexture = newTexture;			
		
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
		
		menus.Add(GameObject.Find("QuickMatchSelect"));
		menus.Add(GameObject.Find("CustomGameSelect"));
		menus.Add(GameObject.Find("BackSelect"));
		
		menuCount = menus.Count;
		
		// Save the item's own colour before tinting it, so it can be restored when the selection
		// moves.
		origColor = (menus[selectedIndex].transform.FindChild("Plane01")).renderer.material.color;
		((menus[selectedIndex].transform.FindChild("Plane01")).renderer.material.color) = selectedColor;
	}
	
	// Update is called once per frame
	void Update () 
	{
		UpdateSelectedMenuItem();
	}
	
	void UpdateSelectedMenuItem()
	{
		bool useMouse = false;
		float vDir = InputWrapper.GetAxis(MenuGlobals.vertMoveAxis[0], ref useMouse);
		float hDir = InputWrapper.GetAxis(MenuGlobals.moveAxis[0], ref useMouse);
		
		// Diagonal input counts as horizontal when horizontal is stronger: hDir 0.8 with vDir 0.3
		// moves nothing.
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
			
			// Wrap with three items: index 3 becomes 0, and -1 becomes 2.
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
		}
		
		if (vDir == 0.0f)
		{
			pressedV = false;
		}		
		
		// Confirm is read every frame without a latch, so holding the button repeats until the
		// component is disabled.
		if (	InputWrapper.GetAxis(MenuGlobals.jumpAxis[0], ref useMouse) != 0.0f)
		{
			Utility.PlaySFX(confirmAudio, 1.0f);
			
			GameObject select = menus[selectedIndex];
			if (select.name == "QuickMatchSelect")
			{
				((select.transform.FindChild("Plane01")).renderer.material) = selectedMaterial;
				Utility.LoadLevel((int)MenuGlobals.SceneSelectEnum.SceneQuickPlayMenu, confirmAudio);
				// A disabled component gets no more Update calls, so the held button cannot fire
				// again while the level loads.
				enabled = false;
			}
			else if (select.name == "CustomGameSelect")
			{			
			}
			else if (select.name == "BackSelect")
			{
				((select.transform.FindChild("Plane01")).renderer.material) = selectedMaterial;
				Utility.LoadLevel((int)MenuGlobals.SceneSelectEnum.SceneMainMenu, confirmAudio);
				enabled = false;
			}
		}
	}
}
