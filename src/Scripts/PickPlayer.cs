/*
 * Runs a character-select screen where each active player scrolls through character icons, toggles
 * a pick with jump, and moves vertically between a character item and a back item. Start builds
 * parallel per-player lists indexed by player slot, hides unused slots and shifts the used ones.
 * Update then polls every player's jump, horizontal and vertical axes each frame, latching each
 * press until the axis returns to zero. When every player has picked, the chosen characters plus
 * random AI characters go into Globals and level select loads; enough back presses load arena
 * options instead. Online, static flags set elsewhere drive label updates and the join request and
 * response exchange.
 */
using UnityEngine;
using System.Collections.Generic;

public class PickPlayer : MonoBehaviour {

    /// <summary>
    /// Display names indexed by character index. The same index is used for selectedIcon and
    /// characterTextures, and plus one it gives the "Stomper" number.
    /// </summary>
    private string[] charNames = { "Phil", "Xarthax", "Hromund", "Charlie", "Jiro", "Chronic", "Ragnor" };
	/// <summary>
	/// Per-player latch for the horizontal axis, so one push moves the cursor one icon. It is
	/// cleared once the axis reads zero.
	/// </summary>
	private List<bool> horizontalOn;

	/// <summary>
	/// Per-player latch for jump, cleared when the jump axis reads zero.
	/// </summary>
	private List<bool> jumpPressed;
	/// <summary>
	/// True while the player has confirmed the hovered character. While true, horizontal and
	/// vertical movement are blocked.
	/// </summary>
	private List<bool> charSelected;
	private List<bool> vertPressed;
	
	private List<GameObject> leftSelectors;
	private List<GameObject> rightSelectors;

	private List<GameObject> previewIcons;

	private List<TextMesh> charNamesText;

	/// <summary>
	/// Character index each player is hovering. It starts at the player's own slot number.
	/// </summary>
	private List<int> selectedIcon;
	/// <summary>
	/// Confirmed character index per player, or -1 when none. Other players' entries are checked so
	/// two players cannot confirm the same character.
	/// </summary>
	private List<int> selectedCharacter;
	
	/// <summary>
	/// Per-player color of the highlighted menu item from before it was set to selectColor. It is
	/// restored when the highlight moves away.
	/// </summary>
	private List<Color> origColors;
	
	/// <summary>
	/// One color shared by all selectors. Start leaves it holding the last slot's left selector
	/// color.
	/// </summary>
	private Color startSelectorColor;

	private Color selectColor;
	private Color backSelectColor;
	
	private Color unselectedNameColor;
	private Color selectedNameColor;
	
	/// <summary>
	/// Static flags raised outside this class. Update polls each one and clears it on the next
	/// frame.
	/// </summary>
	public static bool playerJoin = false;
	public static bool playerExit = false;

	private List<Texture2D> characterTextures;
	/// <summary>
	/// 1-based character numbers still free for AI. Player picks are removed, and AI picks are
	/// drawn without replacement.
	/// </summary>
	private List<int> availableAIs;
	
	/// <summary>
	/// Number of menu items per player. Vertical moves wrap within this range.
	/// </summary>
	private int maxIdx = 2;
	
	private List<bool> backSelected;
	
	/// <summary>
	/// Per-player index into that player's menuItems list. Item 0 is the character icon and item 1
	/// is the back button.
	/// </summary>
	private List<int> selectedIdx;
	
	// Each player has a list of menu items defined
	private List<List<GameObject>> menuItems;
	
	private AudioSource cursorAudio;
	private AudioSource confirmAudio;
	
	private Material selectedMaterial;
	private Material origMaterial;
	
	/// <summary>
	/// False until the first Update call runs Start2.
	/// </summary>
	private bool didStart2 = false;
	
	private List<TextMesh> onlineIds;

	/// <summary>
	/// 1-based number of the player that asked to join. SendJoinResponse resets that player's slot.
	/// </summary>
	public static int joinReqPlayerNum;
	
	private string[] playerNames = { "Guest_001", "Guest_002", "Guest_003", "Guest_004" };
	
	private Color selectedTextColor;
	private Color unselectedTextColor;

	/// <summary>
	/// Incoming join response payload. ProcessJoinResponse reads its fields four bytes apart,
	/// starting at offset 1.
	/// </summary>
	public static byte[] joinRespData = new byte[17];
	
	public static bool joinRequest = false;
	public static bool joinResponse = false;
	
	// Use this for initialization
	void Start () {
		// Builds every per-player list in slot order, so index i in each list refers to the same
		// player. The first loop covers all maxPlayers slots even when fewer are playing;
		// HideInactive later hides the extras.
		MenuGlobals.Initialize();
		
		selectedTextColor = Color.yellow;
		unselectedTextColor = Color.green;
	
		didStart2 = false;
		
		Texture2D tex;
		tex = Resources.Load( "Textures/Menu/arena_menu_item_bg2" ) as Texture2D;
		selectedMaterial = new Material( Shader.Find( "Transparent/Diffuse" ) );
		selectedMaterial.mainTexture = tex;
	
		tex = Resources.Load( "Textures/Menu/arena_menu_item_bg" ) as Texture2D;
		origMaterial = new Material( Shader.Find( "Transparent/Diffuse" ) );
		origMaterial.mainTexture = tex;

		cursorAudio = gameObject.AddComponent<AudioSource>();
		cursorAudio.rolloffMode = AudioRolloffMode.Linear;
		cursorAudio.spread = 360;
		cursorAudio.loop = false;
		cursorAudio.clip = Resources.Load ("Audio/cursor_move") as AudioClip;
		
		confirmAudio = gameObject.AddComponent<AudioSource>();
		confirmAudio.rolloffMode = AudioRolloffMode.Linear;
		confirmAudio.spread = 360;
		confirmAudio.loop = false;
		confirmAudio.clip = Resources.Load ("Audio/confirm_style_2_001") as AudioClip;
	
		selectColor = Color.white;
		backSelectColor = Color.white;
	
		unselectedNameColor = Color.white;
		selectedNameColor = Color.green;

		origColors = new List<Color>();

		vertPressed = new List<bool>();

		backSelected = new List<bool>();
		selectedIdx = new List<int>();

		availableAIs = new List<int>();

		leftSelectors = new List<GameObject>();
		rightSelectors = new List<GameObject>();

		previewIcons = new List<GameObject>();

		selectedCharacter = new List<int>();
		charNamesText = new List<TextMesh>();
		
		menuItems = new List<List<GameObject>>();

		horizontalOn = new List<bool>();

		jumpPressed = new List<bool>();
		charSelected = new List<bool>();

		selectedIcon = new List<int>();

		characterTextures = new List<Texture2D>();

		// Across this loop and the next, availableAIs gets the numbers 1 to maxCharacters. Each
		// player's cursor starts on its own slot, e.g. player 3 hovers character 2, "Hromund".
		for( int i = 0; i < Globals.maxPlayers; i++ ) {
		     availableAIs.Add( i + 1 );
			selectedIcon.Add( i );
			selectedCharacter.Add( -1 );
			charSelected.Add( false );

			charNamesText.Add( GameObject.Find( "CharName" + ( i + 1 ) ).GetComponent<TextMesh>() );
			previewIcons.Add( GameObject.Find( "CharacterPreview" + ( i + 1 ) ) );
			characterTextures.Add( Resources.Load( "Textures/Characters/stomper" + ( i + 1) ) as Texture2D );

			Transform trans = previewIcons[i].transform.GetChild(0);
			trans.renderer.material.mainTexture = characterTextures[i];

			charNamesText[i].text = charNames[selectedIcon[i]];
			charNamesText[i].renderer.material.color = Color.white;
			
			// Put down below camera
			previewIcons[i].transform.position -= new Vector3( 0, 0, 3000 );
		}
		
		// Loads textures for characters beyond the player slots, so characterTextures covers every
		// character index the cursor can reach.
		for( int i = Globals.maxPlayers; i < Globals.maxCharacters; i++ ) {
			availableAIs.Add( i + 1 );
			characterTextures.Add( Resources.Load( "Textures/Characters/stomper" + ( i + 1) ) as Texture2D );
		}

		for( int i = 0; i < Globals.maxPlayers; i++ ) {
			// Bring preview icons back up
			previewIcons[i].transform.position += new Vector3( 0, 0, 3000  );

			leftSelectors.Add ( GameObject.Find ( "LeftSelector" + ( i + 1 ) ) );
			rightSelectors.Add ( GameObject.Find ( "RightSelector" + ( i + 1 ) ) );

			leftSelectors[i].AddComponent<Flash>();
			rightSelectors[i].AddComponent<Flash>();
		 
			// Overwritten on each pass, so after the loop it holds the last slot's color.
			startSelectorColor = leftSelectors[i].transform.GetChild(0).renderer.material.color;

			horizontalOn.Add( false );
			jumpPressed.Add( false );

			backSelected.Add( false );

			selectedIdx.Add ( 0 );
			
			menuItems.Add( new List<GameObject>() );
			
			menuItems[i].Add( GameObject.Find ( "SelectorIcon" + (i + 1) ) );
			menuItems[i].Add( GameObject.Find ( "BackSelect" + (i + 1) ) );
			
			// Saves the character item's original color before highlighting it, since selectedIdx
			// starts at 0.
			origColors.Add( menuItems[i][selectedIdx[i]].transform.Find( "Plane01" ).gameObject.renderer.material.color );
			menuItems[i][selectedIdx[i]].transform.Find( "Plane01" ).gameObject.renderer.material.color = selectColor;
			
			vertPressed.Add( false );
		}
	
		// Both calls use playerCount. Hiding covers the unused slots, and repositioning moves only
		// the active ones.
		HideInactive();
		RepositionSelectors();
		
		// Disable player picking and move to the waiting screen
		if( Globals.onlineEnabled ) {
			Debug.Log( "Online Enabled" );
			
			GameObject.Find( "Main Camera" ).AddComponent<InputWrapper>();
			
			LoadOnlineIDs();
			UpdateOnlineIDs();
		}
	}
	
	/// <summary>
	/// Shows label i only when Globals.connectedPlayers has an entry at i that is not -1. Does
	/// nothing before LoadOnlineIDs has created the labels.
	/// </summary>
	public void UpdateOnlineIDs() {
		// Show the IDs of the players who are connected
		for( int i = 0; onlineIds != null && i < onlineIds.Count; i++ ) {
			onlineIds[i].renderer.enabled = i < Globals.connectedPlayers.Count && Globals.connectedPlayers[i] != -1;
		}
	}
	
	/// <summary>
	/// Creates one text label per active player from playerNames and places it 17 units above that
	/// player's character item. playerNames has four entries, so this expects at most four players.
	/// </summary>
	private void LoadOnlineIDs() {
		Font fontPrefab = Resources.Load( "Fonts/player_id_font" ) as Font;
		Material mat = Resources.Load( "Fonts/player_id_mat" ) as Material;
		
		onlineIds = new List<TextMesh>();
		for( int i = 0; i < Globals.playerCount; i++ ) {
			onlineIds.Add( Utility.CreateTextObject( fontPrefab, mat ).GetComponent<TextMesh>() );
			onlineIds[i].text = playerNames[i];
			onlineIds[i].anchor = TextAnchor.MiddleCenter;
			
			onlineIds[i].gameObject.transform.position = new Vector3( menuItems[i][0].gameObject.transform.position.x, menuItems[i][0].gameObject.transform.position.y + 17.0f, menuItems[i][0].gameObject.transform.position.z );
		}
	}
	
	/// <summary>
	/// Shifts every active slot's widgets right by an offset that depends on the player count: 1
	/// player moves 130 units, 2 move 80 and 3 move 30. Any other count leaves the offset at zero.
	/// </summary>
	private void RepositionSelectors() {
		Vector3 offset = Vector3.zero;
		switch( Globals.playerCount ) {
			case 1 : {
					offset = new Vector3( 130.0f, 0, 0 );
					break;
			}
			case 2 : {
					offset = new Vector3( 80.0f, 0, 0 );
					break;
			}
			case 3 : {
					offset = new Vector3( 30.0f, 0, 0 );
					break;
			}
		}
		
		for( int i = 0; i < Globals.playerCount; i++ ) {
			charNamesText[i].transform.position += offset;
			leftSelectors[i].transform.position += offset;
			rightSelectors[i].transform.position += offset;
			previewIcons[i].transform.position += offset;
			
			for( int j = 0; j < menuItems[i].Count; j++ ) {
				menuItems[i][j].transform.position += offset;
			}
			
			GameObject.Find ( "CharacterSpotLight" + ( i + 1 ) ).transform.position += offset;
		}
	}
	
	/// <summary>
	/// Disables renderers for slots from playerCount up to maxPlayers, but their objects stay in
	/// the lists. Example: with 2 players and 4 slots, slots 2 and 3 are hidden.
	/// </summary>
	private void HideInactive() {
		for( int i = Globals.playerCount; i < Globals.maxPlayers; i++ ) {
			charNamesText[i].renderer.enabled = false;
			
			leftSelectors[i].transform.GetChild(0).renderer.enabled = false;
			rightSelectors[i].transform.GetChild(0).renderer.enabled = false;
			
			previewIcons[i].transform.GetChild(0).renderer.enabled = false;
			
			for( int j = 0; j < menuItems[i].Count; j++ ) {
				menuItems[i][j].transform.GetChild(0).renderer.enabled = false;
				menuItems[i][j].transform.GetChild(1).renderer.enabled = false;
			}
			
			GameObject.Find ( "CharacterSpotLight" + ( i + 1 ) ).transform.GetChild(0).renderer.enabled = false;
		}
	}
	
	/// <summary>
	/// Adds each active player's starting icon to the shared per-icon hover count. It runs once,
	/// from the first Update.
	/// </summary>
	void Start2() {
		didStart2 = true;
		
		// Setup selected characters count
		for( int i = 0; i < Globals.playerCount; i++ ) {
			HighlighSelected.selectedCharCount[selectedIcon[i]]++;
		}
	}
	
	// Lets more than 1 menu selection be made at once.
	void Update() {
	
		// Each iteration maps input slot inputI to a player row i. Online, slot 0 drives the local
		// player's row (onlinePlayerNum - 1) when the wrapper reports non-network input, and that
		// row's own pass is skipped with continue. Because i is the loop counter, every branch
		// restores it to inputI before moving on; a branch that leaves it remapped would skip or
		// repeat players.
		if( !didStart2 ) {
			Start2();
		}

		bool online = false;
		
		// One UpdateOnlineIDs call covers both join and exit, since it recomputes every label.
		if( playerJoin || playerExit ) {
			playerJoin = playerExit = false;
			UpdateOnlineIDs();
		}
	
		if( joinRequest ) {
			joinRequest = false;
			SendJoinResponse();
		}
		
		if( joinResponse ) {
			joinResponse = false;
			ProcessJoinResponse();
		}
		
		for( int i = 0; i < Globals.playerCount; i++ ) {
		
			int inputI = i;
		
			// Example: with onlinePlayerNum 3 and local input on slot 0, this pass edits row 2.
			// When the loop reaches inputI 2 it continues, so row 2 is not processed twice.
			if( Globals.onlineEnabled ) {
				if( inputI == 0 ) {
					if( !online ) {
						i = Globals.onlinePlayerNum - 1;
					}
					else {
						i = inputI;
					}
				}
				else if( inputI == Globals.onlinePlayerNum - 1 ) {
					i = inputI;
					continue;
				}
			}
			
			// Reads the jump axis of input slot inputI while acting on row i. The latch keeps a
			// held button from toggling every frame.
			if( !jumpPressed[i] && InputWrapper.GetAxis( MenuGlobals.jumpAxis[inputI], ref online ) != 0.0f ) {
				// Send it
				if( Globals.onlineEnabled && online == false ) {
					// Send jump to server
					
					if( menuItems[i][selectedIdx[i]].name.StartsWith( "BackSelect" ) ) {
					}
					else {
						// A local jump on the character item is forwarded to the server; a jump on
						// the back item is not sent.
						MultiPlayerCommon.SendOnlineInput( MultiPlayerCommon.input_ids.JUMP, 1 );
					}
				}
				else if( online && inputI == 0 ) {
					// Network input arriving on slot 0 acts on row 0 itself.
					i = inputI;
				}
				
				Debug.Log( Time.time + " Input " + i );
				
				// Item 0 is the character item; any other index is the back item.
				if( selectedIdx[i] == 0 ) {
					// If this is character selection

					bool canSelect = true;
					// Rejects the press when any other player's confirmed character equals this
					// icon; -1 entries never match. The check also applies when unselecting.
					for( int j = 0; j < Globals.playerCount; j++ ) {
						// Don't allow selecting the same character
						if( i == j ) {
							continue;
						}

						if( selectedCharacter[j] == selectedIcon[i] ) {
							canSelect = false;
							break;
						}
					}
					
					Debug.Log( Time.time + " canSelect " + canSelect );
					
					if( canSelect ) {
						// The latch is set only when the toggle happens, so a refused press can be
						// retried without releasing the button.
						jumpPressed[i] = true;
						charSelected[i] = !charSelected[i];

						Utility.PlaySFX( confirmAudio );

						if( charSelected[i] ) {
							Transform t = leftSelectors[i].transform.GetChild(0);
							t.renderer.material.color = Color.white;
							t = rightSelectors[i].transform.GetChild(0);
							t.renderer.material.color = Color.white;

							selectedCharacter[i] = selectedIcon[i];
							Debug.Log( Time.time + " selectedCharacter = " + selectedCharacter[i]);

							// Highlight selections
							menuItems[i][selectedIdx[i]].transform.FindChild( "Plane01" ).renderer.material = selectedMaterial;
							
							charNamesText[i].renderer.material.color = selectedNameColor;

							menuItems[i][selectedIdx[i]].transform.FindChild ( "Text" ).renderer.material.color = selectedTextColor;
								
						} else {
							// Show selections
							menuItems[i][selectedIdx[i]].transform.FindChild( "Plane01" ).renderer.material = origMaterial;
							// Assigning origMaterial resets the color, so selectColor is reapplied
							// to keep the highlight.
							menuItems[i][selectedIdx[i]].transform.FindChild( "Plane01" ).renderer.material.color = selectColor;
							
							charNamesText[i].renderer.material.color = unselectedNameColor;
							
							menuItems[i][selectedIdx[i]].transform.FindChild ( "Text" ).renderer.material.color = unselectedTextColor;
						}
					}
				}
				else {
					// If this is back
					Utility.PlaySFX( confirmAudio );
					
					// Back toggles on each press and, unlike character picking, has no conflict
					// check.
					jumpPressed[i] = true;
					
					if( !backSelected[i] ) {
						backSelected[i] = true;
						menuItems[i][selectedIdx[i]].transform.FindChild( "Plane01" ).renderer.material = selectedMaterial;
						
						menuItems[i][selectedIdx[i]].transform.FindChild ( "Text" ).renderer.material.color = selectedTextColor;
					}
					else {
						backSelected[i] = false;
						menuItems[i][selectedIdx[i]].transform.FindChild( "Plane01" ).renderer.material = origMaterial;
						menuItems[i][selectedIdx[i]].transform.FindChild( "Plane01" ).renderer.material.color = selectColor;
						
						menuItems[i][selectedIdx[i]].transform.FindChild ( "Text" ).renderer.material.color = unselectedTextColor;
					}
				}
				
				i = inputI;
			}
			else {
				i = inputI;
			
				online = false;
				
				// On release the latch clears. A player who has not confirmed also has
				// selectedCharacter reset to -1 and the default selector colors restored.
				if( InputWrapper.GetAxis( MenuGlobals.jumpAxis[i], ref online ) == 0.0f ) {
					if( Globals.onlineEnabled ) {
						if( inputI == 0 ) {
							if( !online ) {
								i = Globals.onlinePlayerNum - 1;
							}
							else {
								i = inputI;
							}
						}
						else if( inputI == Globals.onlinePlayerNum - 1 ) {
							i = inputI;
							continue;
						}
					}
					
					jumpPressed[i] = false;
					if( !charSelected[i] ) {
						selectedCharacter[i] = -1;
						leftSelectors[i].transform.GetChild(0).renderer.material.color = startSelectorColor;
						rightSelectors[i].transform.GetChild(0).renderer.material.color = startSelectorColor;
					}
					
					i = inputI;
				}
			}
			
			if( Globals.onlineEnabled ) {
				if( inputI == 0 ) {
					if( !online ) {
						i = Globals.onlinePlayerNum - 1;
					}
					else {
						i = inputI;
					}
				}
				else if( inputI == Globals.onlinePlayerNum - 1 ) {
					i = inputI;
					continue;
				}
			}
			
			// Horizontal movement is allowed only while the player has neither confirmed a
			// character nor selected back.
			if( !horizontalOn[i] && !charSelected[i] && !backSelected[i] ) {
				i = inputI;
			
				online = false;
				
				if( Utility.GetMenuHorizontalAxis( MenuGlobals.moveAxis[ i ], ref online ) > 0.0f ) {
					Utility.PlaySFX( cursorAudio );

					if( Globals.onlineEnabled ) {
						if( inputI == 0 ) {
							if( !online ) {
								i = Globals.onlinePlayerNum - 1;
							}
							else {
								i = inputI;
							}
						}
						else if( inputI == Globals.onlinePlayerNum - 1 ) {
							i = inputI;
							continue;
						}
						
						if( !online ) {
							// Only non-network input is forwarded to the server, as +1 for right.
							MultiPlayerCommon.SendOnlineInput( MultiPlayerCommon.input_ids.MOVE, 1 );	
						}
					}

					horizontalOn[i] = true;

					// The hover count moves from the old icon to the new one. This decrement pairs
					// with the increment after the skip loop.
					HighlighSelected.selectedCharCount[selectedIcon[i]]--;
					selectedIcon[i] = selectedIcon[i] + 1;
					if( selectedIcon[i] > Globals.maxCharacters - 1 ) {
						selectedIcon[i] = 0;
					}
					
					// Skips forward over icons other players have confirmed. Example with 7
					// characters: moving right from 6 wraps to 0, and if other players hold 0 and
					// 1, the cursor lands on 2.
					int j = selectedIcon[i];
					// Make sure we aren't selecting a char someone else has selected
					while( selectedCharacter.Contains( j ) ) {
						j++;

						if( j > Globals.maxCharacters - 1 ) {
							j = 0;
						}
					}
					
					selectedIcon[i] = j;
					HighlighSelected.selectedCharCount[selectedIcon[i]]++;
					
					Transform trans = previewIcons[i].transform.GetChild(0);
					trans.renderer.material.mainTexture = characterTextures[selectedIcon[i]];

					charNamesText[i].text = charNames[selectedIcon[i]];
					
					// The arrow that flashes matches the direction pressed.
					rightSelectors[i].GetComponent<Flash>().DoFlash( startSelectorColor );
					
					i = inputI;
				}
				else if( Utility.GetMenuHorizontalAxis( MenuGlobals.moveAxis[ i ], ref online ) < 0.0f ) {
					Utility.PlaySFX( cursorAudio );

					if( Globals.onlineEnabled ) {
						if( inputI == 0 ) {
							if( !online ) {
								i = Globals.onlinePlayerNum - 1;
							}
							else {
								i = inputI;
							}
						}
						else if( inputI == Globals.onlinePlayerNum - 1 ) {
							i = inputI;
							continue;
						}
						
						if( !online ) {
							MultiPlayerCommon.SendOnlineInput( MultiPlayerCommon.input_ids.MOVE, -1 );
						}
					}

					horizontalOn[i] = true;

					HighlighSelected.selectedCharCount[selectedIcon[i]]--;
					// Left steps back one icon and wraps from 0 to the last character index.
					selectedIcon[i] = selectedIcon[i] - 1;
					if( selectedIcon[i] < 0 ) {
						selectedIcon[i] = Globals.maxCharacters - 1;
					}
					
					// Skips backward over confirmed icons, e.g. moving left from 3 with 2 taken
					// lands on 1.
					int j = selectedIcon[i];
					// Make sure we aren't selecting a char someone else has selected
					while( selectedCharacter.Contains( j ) ) {
						j--;
						
						if( j < 0 ) {
							j = Globals.maxCharacters - 1;
						}
					}
					
					selectedIcon[i] = j;
					HighlighSelected.selectedCharCount[selectedIcon[i]]++;
					
					Transform trans = previewIcons[i].transform.GetChild(0);
					trans.renderer.material.mainTexture = characterTextures[selectedIcon[i]];

					charNamesText[i].text = charNames[selectedIcon[i]];
					
					leftSelectors[i].GetComponent<Flash>().DoFlash( startSelectorColor );
					
					i = inputI;
				}
			}
			else {
				i = inputI;
			
				online = false;
				
				// Releasing the axis re-arms horizontal movement.
				if( Utility.GetMenuHorizontalAxis( MenuGlobals.moveAxis[ i ], ref online ) == 0.0f ) {
					if( Globals.onlineEnabled ) {
						if( inputI == 0 ) {
							if( !online ) {
								i = Globals.onlinePlayerNum - 1;
							}
							else {
								i = inputI;
							}
						}
						else if( inputI == Globals.onlinePlayerNum - 1 ) {
							i = inputI;
							continue;
						}
					}
					
					horizontalOn[i] = false;
					
					i = inputI;
				}
			}
			
			if( Globals.onlineEnabled ) {
				if( inputI == 0 ) {
					if( !online ) {
						i = Globals.onlinePlayerNum - 1;
					}
					else {
						i = inputI;
					}
				}
				else if( inputI == Globals.onlinePlayerNum - 1 ) {
					i = inputI;
					continue;
				}
			}
			
			online = false;
			
			// Vertical movement reads vertMoveAxis for slot inputI. It is blocked while the player
			// has a confirmed character or has back selected.
			if( !vertPressed[i] && !charSelected[i] && !backSelected[i] && InputWrapper.GetAxis( MenuGlobals.vertMoveAxis[inputI], ref online ) != 0.0f ) {
				if( Globals.onlineEnabled ) {
					if( inputI == 0 ) {
						if( !online ) {
							i = Globals.onlinePlayerNum - 1;
						}
						else {
							i = inputI;
						}
					}
					else if( inputI == Globals.onlinePlayerNum - 1 ) {
						i = inputI;
						continue;
					}
				}
				
				Utility.PlaySFX( cursorAudio );
				
				vertPressed[i] = true;
				
				i = inputI;
			
				online = false;
				
				if( InputWrapper.GetAxis( MenuGlobals.vertMoveAxis[ i ], ref online ) > 0 ) {
					if( Globals.onlineEnabled ) {
						if( inputI == 0 ) {
							if( !online ) {
								i = Globals.onlinePlayerNum - 1;
							}
							else {
								i = inputI;
							}
						}
						else if( inputI == Globals.onlinePlayerNum - 1 ) {
							i = inputI;
							continue;
						}
					}
					
					
					// Restores the old item's color before the index changes, since origColors
					// holds only one saved color per player.
					menuItems[i][selectedIdx[i]].transform.FindChild( "Plane01" ).renderer.material.color = origColors[i];
	
					selectedIdx[i]++;
					// With maxIdx 2, up from 1 wraps to 0 and down from 0 wraps to 1. Both
					// directions therefore toggle between the two items.
					if( selectedIdx[i] >= maxIdx ) {
						selectedIdx[i] = 0;
					}
					
					if( Globals.onlineEnabled && !online ) {
						// Send vert up to server
						MultiPlayerCommon.SendOnlineInput( MultiPlayerCommon.input_ids.VERT, 1 );
					}
					
					i = inputI;
				}
				else {
					if( Globals.onlineEnabled ) {
						if( inputI == 0 ) {
							if( !online ) {
								i = Globals.onlinePlayerNum - 1;
							}
							else {
								i = inputI;
							}
						}
						else if( inputI == Globals.onlinePlayerNum - 1 ) {
							i = inputI;
							continue;
						}
					}
					
					menuItems[i][selectedIdx[i]].transform.FindChild( "Plane01" ).renderer.material.color = origColors[i];
	
					selectedIdx[i]--;
					if( selectedIdx[i] < 0 ) {
						selectedIdx[i] = maxIdx - 1;
					}
					
					if( Globals.onlineEnabled && !online ) {
						// Send vert down to server
						MultiPlayerCommon.SendOnlineInput( MultiPlayerCommon.input_ids.VERT, -1 );
					}
					
					i = inputI;
				}
				
				if( Globals.onlineEnabled ) {
					if( inputI == 0 ) {
						if( !online ) {
							i = Globals.onlinePlayerNum - 1;
						}
						else {
							i = inputI;
						}
					}
					else if( inputI == Globals.onlinePlayerNum - 1 ) {
						i = inputI;
						continue;
					}
				}
				
				// Saves the new item's current color into origColors, then highlights the item and
				// starts its flash.
				GameObject plane = menuItems[i][selectedIdx[i]].transform.FindChild( "Plane01" ).gameObject;
				origColors[i] = plane.renderer.material.color;
				plane.renderer.material.color = selectColor;
				plane.GetComponent<Flash>().DoFlash( plane.renderer.material.color );
				
				i = inputI;
			}
			else {
				i = inputI;
			
				online = false;
				
				if( InputWrapper.GetAxis( MenuGlobals.vertMoveAxis[ i ], ref online ) == 0.0f ) {
					if( Globals.onlineEnabled ) {
						if( inputI == 0 ) {
							if( !online ) {
								i = Globals.onlinePlayerNum - 1;
							}
							else {
								i = inputI;
							}
						}
						else if( inputI == Globals.onlinePlayerNum - 1 ) {
							i = inputI;
							continue;
						}
					}
					
					vertPressed[i] = false;
				}
			}
			
			i = inputI;
		}
		
		// Both checks run after input handling. Each may load another scene and disable this
		// component, which stops Update.
		CheckAllSelected();
		CheckAllBackSelected();
	}
	
	void CheckAllBackSelected() {
		// Counts players with back selected and compares the count against max(1, min(playerCount,
		// joystick count)). Example: 3 players with 2 joysticks need 2, and with no joysticks 1 is
		// still needed.
		int count = 0;
		for( int i = 0; i < Globals.playerCount; i++ ) {
			if( backSelected[i] ) {
				count++;
				
				if( Globals.onlineEnabled ) {
					// Online, the local player choosing back leaves the match and loads the
					// quick-play menu. Count is set to the required value there, so the check
					// below also passes.
					if( i == Globals.onlinePlayerNum - 1 ) {
						// Back to net menu
						count = Mathf.Max( 1, Mathf.Min( Globals.playerCount, Input.GetJoystickNames().Length ) );

						// Leave the match to stop the whole game
						MultiPlayerCommon.LeaveMatch();
						
						Application.LoadLevel( ( int )MenuGlobals.SceneSelectEnum.SceneQuickPlayMenu );
						break;
					}
				}
			}
		}
		
		if( count == Mathf.Max( 1, Mathf.Min( Globals.playerCount, Input.GetJoystickNames().Length ) ) ) {
			Utility.LoadLevel( ( int )MenuGlobals.SceneSelectEnum.SceneArenaOptions, confirmAudio );
			enabled = false;
		}
	}
	
	void CheckAllSelected() {
		// Proceeds only when every active player has confirmed. With playerCount 0 the loop sees
		// nothing and allSelected stays true.
		bool allSelected = true;
		for( int i = 0; i < Globals.playerCount; i++ ) {
			if( !charSelected[i] ) {
				allSelected = false;
			}
		}
		
		if( allSelected ) {
			Application.targetFrameRate = 60;

			// Rebuilds the global lists: first one entry per player in slot order, then aiCount AI
			// entries, with isAI marking each entry.
			Globals.characters.Clear();
			Globals.isAI.Clear();

			// Set the player characters
			for( int i = 0; i < Globals.playerCount; i++ ) {
				Globals.isAI.Add( false );
				Debug.Log( Time.time + " Adding player character Stomper" + ( selectedCharacter[i] + 1 ) );
				// Character index 2 is stored as "Stomper3" and removes 3 from availableAIs, so no
				// AI gets a player's character.
				Globals.characters.Add( "Stomper" + ( selectedCharacter[i] + 1 ) );
				Debug.Log( Time.time + " Removing AI character " + ( selectedCharacter[i] + 1) );
				availableAIs.Remove( selectedCharacter[i] + 1 );
			}
			
			Debug.Log( "Player count = " + Globals.playerCount + " AI count = " + Globals.aiCount );
			
			// Set the AI characters
			for( int i = Globals.playerCount; i < Globals.playerCount + Globals.aiCount; i++ ) {
				// Random.Range with int bounds excludes the upper bound, so any remaining number
				// can be picked. Removing the pick afterwards keeps AIs from repeating.
				int randomIdx = Random.Range( 0, availableAIs.Count );
				Debug.Log( "Adding AI " + availableAIs[randomIdx] );
				Globals.isAI.Add( true );
				Globals.characters.Add( "Stomper" + availableAIs[randomIdx] );
				availableAIs.RemoveAt( randomIdx );
			}
			
			Utility.LoadLevel( ( int )MenuGlobals.SceneSelectEnum.SceneLevelSelect, confirmAudio );
			enabled = false;
		}
	}
	
	void SendJoinResponse() {
		// Packs the state of all active players into 18 bytes. Byte 0 is the length and byte 1 the
		// message id; then come four bytes each of selectedIdx at 2+i, charSelected at 6+i,
		// selectedIcon at 10+i and selectedCharacter at 14+i. Four slots per field means at most
		// four players fit.
		byte[] buffer = new byte[ 18 ];
		buffer[0] = 18; // Message Length
		buffer[1] = ( byte )MultiPlayerCommon.msg_ids.JOIN_RESPONSE; // PickPlayer message
		
		int i = 0;
		// Whatever this player has currently picked
		for( i = 0; i < Globals.playerCount; i++ ) {
			buffer[2 + i] = ( byte )selectedIdx[i];
			buffer[6 + i] = ( byte )( ( charSelected[i] ) ? 1 : 0 );
			buffer[10 + i] = ( byte )selectedIcon[i];
			// A -1 (nothing confirmed) is cast to byte and goes out as 255.
			buffer[14 + i] = ( byte )selectedCharacter[i];
		}

		// Set this players character to be unselected
		int reassignPlayer = PickPlayer.joinReqPlayerNum - 1;

		// If the number is out of range for the lists, the buffer is sent with no reset.
		if( reassignPlayer < 0 || reassignPlayer >= menuItems.Count || reassignPlayer >= characterTextures.Count || reassignPlayer >= charNames.Length ) {
			Globals.sock.Send( buffer );
			return;
		}

		HighlighSelected.selectedCharCount[selectedIcon[reassignPlayer]]--;	
		
		// Resets the joining slot to its default: hovering its own slot's character, nothing
		// confirmed, and on the character item.
		selectedIcon[reassignPlayer] = reassignPlayer;
		selectedCharacter[reassignPlayer] = -1;
		charSelected[reassignPlayer] = false;
		selectedIdx[reassignPlayer] = 0;

		// Keep track of selected character count per character icon
		HighlighSelected.selectedCharCount[selectedIcon[reassignPlayer]]++;		
		
		// Restores every item's saved color, then highlights the character item.
		for( i = 0; i < menuItems[reassignPlayer].Count; i++ ) {
		    menuItems[reassignPlayer][i].transform.FindChild( "Plane01" ).renderer.material.color = origColors[reassignPlayer];
		}
		
		menuItems[reassignPlayer][selectedIdx[reassignPlayer]].transform.FindChild( "Plane01" ).renderer.material.color = selectColor;

		Transform trans = previewIcons[reassignPlayer].transform.GetChild(0);
		trans.renderer.material.mainTexture = characterTextures[selectedIcon[reassignPlayer]];

		charNamesText[reassignPlayer].text = charNames[selectedIcon[reassignPlayer]];
		
		// Send the response
		Globals.sock.Send( buffer );
	}
	
	/// <summary>
	/// Applies the sender's state to every row except the local player's own.
	/// </summary>
	void ProcessJoinResponse() {
		Debug.Log( "Globals.onlinePlayerNum = " + Globals.onlinePlayerNum );
		
		for( int i = 0; i < Globals.playerCount; i++ ) {
			if( ( Globals.onlinePlayerNum - 1 ) != i ) {
				// Offsets are one lower than in SendJoinResponse's buffer: index at i+1, selected
				// flag at i+5, icon at i+9 and character at i+13.
				int respIdx = joinRespData[i + 1];
				int respIcon = joinRespData[i + 9];
				// Rows whose item index or icon is outside the lists are left unchanged.
				if( respIdx >= menuItems[i].Count || respIcon >= characterTextures.Count || respIcon >= charNames.Length ) {
					continue;
				}
				
				// Reset this players spotlight
				HighlighSelected.selectedCharCount[selectedIcon[i]]--;
				
				// The hover count was taken off the old icon just above; below, it is added to the
				// received icon.
				selectedIdx[i] = respIdx;
				charSelected[i] = ( ( joinRespData[i + 5] > 0 ) ? true : false );
				selectedIcon[i] = respIcon;
				selectedCharacter[i] = joinRespData[i + 13];
				
				// Keep track of selected character count per character icon
				HighlighSelected.selectedCharCount[selectedIcon[i]]++;
				
				// Confirmed rows get white selectors and the selected material. Other rows get
				// every item's saved color back, with the highlight on the received item.
				if( charSelected[i] ) {
					Transform t = leftSelectors[i].transform.GetChild(0);
					t.renderer.material.color = Color.white;
					t = rightSelectors[i].transform.GetChild(0);
					t.renderer.material.color = Color.white;
					
					Debug.Log( Time.time + " selectedCharacter = " + selectedCharacter[i]);
					
					// Highlight selections
					menuItems[i][selectedIdx[i]].transform.FindChild( "Plane01" ).renderer.material = selectedMaterial;
					menuItems[i][selectedIdx[i]].transform.FindChild( "Plane01" ).renderer.material.color = selectColor;
					
					charNamesText[i].renderer.material.color = selectedNameColor;
				} else {
				    for (int j = 0; j < menuItems[i].Count; j++)
                    {
				        menuItems[i][j].transform.FindChild("Plane01").renderer.material.color = origColors[i];
				    }
				    menuItems[i][selectedIdx[i]].transform.FindChild("Plane01").renderer.material.color = selectColor;
				}
				
				Transform trans = previewIcons[i].transform.GetChild(0);
				trans.renderer.material.mainTexture = characterTextures[selectedIcon[i]];
				
				charNamesText[i].text = charNames[selectedIcon[i]];
			}
		}
	}
}
