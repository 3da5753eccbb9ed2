/*
 * Holds the scene numbers used for menu loads and builds shared per-player lists of input axis
 * names taken from Globals once per run, so menu scripts can look up a player's axis by index.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuGlobals : MonoBehaviour {
	#region Internal APIs
	public enum SceneSelectEnum
	{
		/// <summary>
		/// These values are cast to int and passed to Utility.LoadLevel.
		/// </summary>
		SceneMainMenu = 1,
		SceneArenaOptions = 2,
		ScenePlayerSelect = 3,
		SceneArena = 4,
		SceneGameOptions = 5,
		SceneLevelSelect = 6,
        SceneMultiPlayerOptions = 8,
        SceneQuickPlayMenu = 9,
        SceneQuickPlaySearch = 10
		
	};

	
	public static List<string> jumpAxis;
	public static List<string> moveAxis;
	public static List<string> vertMoveAxis;
	public static List<string> pauseAxis;
	public static List<string> backAxis;

	/// <summary>
	/// Only the first call fills the lists and starts the input frame timers; later calls just
	/// clear those timers. Index 0 of each list is player 1, up to index 3 for player 4.
	/// </summary>
	public static void Initialize()
	{
		if(jumpAxis == null)
		{	
			jumpAxis = new List<string>();
			moveAxis = new List<string>();
			vertMoveAxis = new List<string>();
			pauseAxis = new List<string>();
			backAxis = new List<string>();

			jumpAxis.Add(Globals.p1JumpAxis);
			jumpAxis.Add(Globals.p2JumpAxis);
			jumpAxis.Add(Globals.p3JumpAxis);
			jumpAxis.Add(Globals.p4JumpAxis);
			
			moveAxis.Add(Globals.p1MoveAxis);
			moveAxis.Add(Globals.p2MoveAxis);
			moveAxis.Add(Globals.p3MoveAxis);
			moveAxis.Add(Globals.p4MoveAxis);
			
			vertMoveAxis.Add(Globals.p1VertMoveAxis);
			vertMoveAxis.Add(Globals.p2VertMoveAxis);
			vertMoveAxis.Add(Globals.p3VertMoveAxis);
			vertMoveAxis.Add(Globals.p4VertMoveAxis);
			
			pauseAxis.Add(Globals.p1PauseAxis);
			pauseAxis.Add(Globals.p2PauseAxis);
			pauseAxis.Add(Globals.p3PauseAxis);
			pauseAxis.Add(Globals.p4PauseAxis);
			
			backAxis.Add(Globals.p1BackAxis);
			backAxis.Add(Globals.p2BackAxis);
			backAxis.Add(Globals.p3BackAxis);
			backAxis.Add(Globals.p4BackAxis);

			InputWrapper.InitInputFrameTimers();
		}
		else
		{
			InputWrapper.ClearInputFrameTimers();
		}
	}
}
#endregion
