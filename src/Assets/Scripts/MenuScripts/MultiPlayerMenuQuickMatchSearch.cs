/*
 * Quick-match search screen. Start switches online mode on, packs the settings the quick-match
 * menu left in Globals into a request, opens a socket and sends the request if the socket is
 * connected. It then sets up Back as the only menu row. Each frame a "Searching" label is shown,
 * gaining a dot every textTime seconds, or a failure label is shown when no connection exists.
 * When the public static loadPlayerSelect is true, Update clears it and loads the player-select
 * scene. Back, or confirm on Back, leaves the match and returns to the quick-match menu.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Net.Sockets;

public class MultiPlayerMenuQuickMatchSearch : MonoBehaviour
{
		public static bool loadPlayerSelect;

		int selectedIndex;
		int menuCount;
		
		Color origColor;
		Color selectedColor;
		
		List<GameObject> menus;

    AudioSource cursorAudio;
    AudioSource confirmAudio;
		
	Material selectedMaterial;
	
	GameObject textObj;
	float textTimer;
	float textTime = 2.0f;


		void Start ()
		{
				Globals.onlineEnabled = true;
				loadPlayerSelect = false;

				// A fixed 5-byte buffer holds the constant 5, the quickplay mode type, the player
				// count, the match mode, and then the stock count or arena time. In any other mode
				// the last byte stays 0.
				byte[] msg = new byte[5];
				int index = 0;
				msg [index++] = 5;
				msg [index++] = (byte)Globals.multPlayerModeTypeEnum.quickplay;
				msg [index++] = (byte)(Globals.playerCount);
				if (Globals.ArenaMode == Globals.ArenaModeEnum.SURVIVAL) {
						msg [index++] = (byte)MultiPlayerCommon.match_modes.MATCH_MODE_STOCK;
						msg [index++] = (byte)Globals.stockCount;
				} else if (Globals.ArenaMode == Globals.ArenaModeEnum.TIMED) {
						msg [index++] = (byte)MultiPlayerCommon.match_modes.MATCH_MODE_TIMED;
						msg [index++] = (byte)Globals.arenaTime;
				} else {
						msg [index++] = (byte)MultiPlayerCommon.match_modes.MATCH_MODE_ANY;
				}

				textObj = null;
		
				MultiPlayerCommon.CreateSocket ();

				// If the socket is not connected, nothing is sent and TrySpawnText later shows the
				// failure label.
				if (Globals.sock.Connected)
						Globals.sock.Send (msg);

				Globals.runThread = true;

				GameObject.Find ("Main Camera").AddComponent<InputWrapper>();

				Texture2D selected = Resources.Load("Textures/Menu/arena_menu_item_bg2") as Texture2D;
		
				selectedMaterial = new Material(Shader.Find("Transparent/Diffuse"));
				selectedMaterial.mainTexture = selected;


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

		selectedIndex = 0;

		selectedColor = Color.white;

		menus.Add(GameObject.Find("BackSelect"));
		menuCount = menus.Count;
		
		origColor = menus[selectedIndex].transform.FindChild("Plane01").renderer.material.color;
		menus[selectedIndex].transform.FindChild("Plane01").renderer.material.color = selectedColor;

		textTimer = Time.time;

	}

	/// <summary>
	/// Creates a label only when none exists. After textTime has passed with no connection, it
	/// shows the failure text, which stays because textObj is then non-null. With a connection it
	/// shows "Searching" at once.
	/// </summary>
	void TrySpawnText()
	{
			if(Time.time - textTimer > textTime &&
                textObj == null)
			{
					if(Globals.sock != null && Globals.sock.Connected)
					{
							textTimer = Time.time;
							SpawnText("Searching");
					}
					else
						SpawnText("Failed to connect.");
			}
			else if (textObj == null && Globals.sock != null && Globals.sock.Connected)
			{
				textTimer = Time.time;
				SpawnText("Searching");
			}
	}
	
	void SpawnText(string msg)
		{
				textObj = Utility.CreateTextObject(Resources.Load("Fonts/victory_font") as Font, Resources.Load("Fonts/victory_mat") as Material);
		
				TextMesh m = textObj.GetComponent<TextMesh>();
				m.anchor = TextAnchor.MiddleCenter;
				m.text = msg;
				
				textObj.transform.localScale *= 3.0f;
				textObj.transform.position = GameObject.Find("Main Camera").transform.position + new Vector3(0.0f,0.0f,1.0f);
		}

		void UpdateText()
		{
				if(Time.time - textTimer > textTime &&
                    textObj != null)
				{
						textTimer = Time.time;

						TextMesh m = textObj.GetComponent<TextMesh>();

						// Only labels starting with 'S' animate. "Searching" has 9 characters, so
						// the fourth dot makes 13 and resets it. The cycle goes from "Searching"
						// to "Searching..." and back.
						if(m.text[0] == 'S')
						{
								m.text = m.text + ".";
								if(m.text.Length == 13)
										m.text = "Searching";
						}
				}
		}
		
	void Update () 
	{
			bool otherButton = false;

			TrySpawnText ();
			UpdateText ();

			// The flag is cleared before loading, so the load is requested only once.
			if (loadPlayerSelect) {
				loadPlayerSelect = false;
				Application.LoadLevel ((int)MenuGlobals.SceneSelectEnum.ScenePlayerSelect);
			} else {		
					// The back axis does the same as confirming on the Back row.
					if (InputWrapper.GetAxis (Globals.p1BackAxis, ref otherButton) != 0) {
							Utility.PlaySFX (confirmAudio, 1.0f);
							MultiPlayerCommon.LeaveMatch ();
							menus [selectedIndex].transform.FindChild ("Plane01").renderer.material = selectedMaterial;
							Utility.LoadLevel ((int)MenuGlobals.SceneSelectEnum.SceneQuickPlayMenu, confirmAudio);
							this.enabled = false;
					} else if (InputWrapper.GetAxis (Globals.p1JumpAxis, ref otherButton) != 0) {
							Utility.PlaySFX (confirmAudio, 1.0f);
							if (menus [selectedIndex].name == "BackSelect") {
									menus [selectedIndex].transform.FindChild ("Plane01").renderer.material = selectedMaterial;
									MultiPlayerCommon.LeaveMatch ();
									Utility.LoadLevel ((int)MenuGlobals.SceneSelectEnum.SceneQuickPlayMenu, confirmAudio);
									this.enabled = false;
							}
					}
			}
	}

	
}
