/*
 * Layers scripted or networked input over Unity's axes for up to Globals.maxPlayers players. Start
 * builds shared static tables keyed by axis base name ("Jump1" becomes "Jump") that hold, per
 * player, an injected value plus a stay flag and a local flag; the Stub methods write those tables
 * and GetAxis/GetAxisRaw add them to the real Unity reading. Each Update first clears every
 * non-stay value, then calls MultiPlayerCommon.MultiplayerReceiver, then advances the frame timers
 * and calls MultiPlayerCommon.ForwardOnlineInput. So a non-stay stub lasts until the next Update,
 * and stay stubs persist until another Stub call clears their flag.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class InputWrapper : MonoBehaviour
{
	/// <summary>
	/// Injected values, one slot per player index (player number minus one), filled with zeros in
	/// Start.
	/// </summary>
	private static List<float> jumpAxis;
	private static List<float> moveAxis;
	private static List<float> vertMoveAxis;
	private static List<float> pauseAxis;
	private static List<float> backAxis;
	
	/// <summary>
	/// When true, Update keeps the matching injected value instead of zeroing it.
	/// </summary>
	private static List<bool> jumpAxisStay;
	private static List<bool> moveAxisStay;
	private static List<bool> vertMoveAxisStay;
	private static List<bool> pauseAxisStay;
	private static List<bool> backAxisStay;
	
	/// <summary>
	/// When true, the injected value still adds to the axis but GetAxis does not report it as
	/// stubbed.
	/// </summary>
	private static List<bool> jumpAxisLocal;
	private static List<bool> moveAxisLocal;
	private static List<bool> vertMoveAxisLocal;
	private static List<bool> pauseAxisLocal;
	private static List<bool> backAxisLocal;
	
	// Dictionary mapping axis to frame timer (used for better controller responsiveness for the player affecting the FG)
	public static Dictionary<string, int> buttonInputToFrameTimers;
	public static Dictionary<string, int> axisInputToFrameTimers;
	
	/// <summary>
	/// Base axis name to per-kind list; the three dictionaries share the same keys and index
	/// layout.
	/// </summary>
	private static Dictionary<string, List<float>> inputMapping; 
	private static Dictionary<string, List<bool>> stayMapping;
	private static Dictionary<string, List<bool>> localMapping;
	
	/// <summary>
	/// Inputs waiting to be applied; each carries a frame offset from QueueStubInput or
	/// QueueStubInputStay.
	/// </summary>
	public static Queue<QueuedInput> axisInputQueue;
	public static Queue<QueuedInput> buttonInputQueue;
	
	//Change the values in the input frame timer dictionaries back to 0.
	//Some objects might be depending on the previous values in some frames after the game has moved on.
	//this is a band aid fix for that.  
	public static void ClearInputFrameTimers()
	{
		// Keys are copied first so values can be written without enumerating the dictionary being
		// changed; both dictionaries must exist, so InitInputFrameTimers has to run before this.
		List<string> keys = new List<string>(buttonInputToFrameTimers.Keys);

		foreach(string key in keys)
		{
			buttonInputToFrameTimers[key] = 0;

		}
		
		keys = new List<string>(axisInputToFrameTimers.Keys);
		foreach(string key in keys)
		{
			axisInputToFrameTimers[key] = 0;
		}

	}
	
	// Use this for initialization
	void Start() 
	{
		// Tables are static, so only the first Start builds them and later instances reuse them;
		// without this check Add would throw on the duplicate keys.
		if (inputMapping == null)
		{
			// map axis to player 1, 2, 3, or 4 (index 0, 1, 2, or 3)
			inputMapping = new Dictionary<string, List<float>>();
			stayMapping = new Dictionary<string, List<bool>>();
			localMapping = new Dictionary<string, List<bool>>();
			
			axisInputQueue = new Queue<QueuedInput>();
			buttonInputQueue = new Queue<QueuedInput>();
			
			jumpAxis = new List<float>();
			moveAxis = new List<float>();
			vertMoveAxis = new List<float>();
			pauseAxis = new List<float>();
			backAxis = new List<float>();
			
			jumpAxisStay = new List<bool>();
			moveAxisStay = new List<bool>();
			vertMoveAxisStay = new List<bool>();
			pauseAxisStay = new List<bool>();
			backAxisStay = new List<bool>();
			
			jumpAxisLocal = new List<bool>();
			moveAxisLocal = new List<bool>();
			vertMoveAxisLocal = new List<bool>();
			pauseAxisLocal = new List<bool>();
			backAxisLocal = new List<bool>();

			for (int i = 0; i < Globals.maxPlayers; i++)
			{
				jumpAxis.Add(0);
				moveAxis.Add(0);
				vertMoveAxis.Add(0);
				pauseAxis.Add(0);
				backAxis.Add(0);
				
				jumpAxisStay.Add(false);
				moveAxisStay.Add(false);
				vertMoveAxisStay.Add(false);
				pauseAxisStay.Add(false);
				backAxisStay.Add(false);
				
				jumpAxisLocal.Add(false);
				moveAxisLocal.Add(false);
				vertMoveAxisLocal.Add(false);
				pauseAxisLocal.Add(false);
				backAxisLocal.Add(false);
			}
			
			// Strips the trailing player digit, so "Jump1" gives the key "Jump" used for every
			// player.
			inputMapping.Add(Globals.p1JumpAxis.Substring(0, Globals.p1JumpAxis.Length - 1), jumpAxis);
			inputMapping.Add(Globals.p1MoveAxis.Substring(0, Globals.p1MoveAxis.Length - 1), moveAxis);
			inputMapping.Add(Globals.p1VertMoveAxis.Substring(0, Globals.p1VertMoveAxis.Length - 1), vertMoveAxis);
			inputMapping.Add(Globals.p1PauseAxis.Substring(0, Globals.p1PauseAxis.Length - 1), pauseAxis);
			inputMapping.Add(Globals.p1BackAxis.Substring(0, Globals.p1BackAxis.Length - 1), backAxis);
			
			stayMapping.Add(Globals.p1JumpAxis.Substring(0, Globals.p1JumpAxis.Length - 1), jumpAxisStay);
			stayMapping.Add(Globals.p1MoveAxis.Substring(0, Globals.p1MoveAxis.Length - 1), moveAxisStay);
			stayMapping.Add(Globals.p1VertMoveAxis.Substring(0, Globals.p1VertMoveAxis.Length - 1), vertMoveAxisStay);
			stayMapping.Add(Globals.p1PauseAxis.Substring(0, Globals.p1PauseAxis.Length - 1), pauseAxisStay);
			stayMapping.Add(Globals.p1BackAxis.Substring(0, Globals.p1BackAxis.Length - 1), backAxisStay);
			
			localMapping.Add(Globals.p1JumpAxis.Substring(0, Globals.p1JumpAxis.Length - 1), jumpAxisLocal);
			localMapping.Add(Globals.p1MoveAxis.Substring(0, Globals.p1MoveAxis.Length - 1), moveAxisLocal);
			localMapping.Add(Globals.p1VertMoveAxis.Substring(0, Globals.p1VertMoveAxis.Length - 1), vertMoveAxisLocal);
			localMapping.Add(Globals.p1PauseAxis.Substring(0, Globals.p1PauseAxis.Length - 1), pauseAxisLocal);
			localMapping.Add(Globals.p1BackAxis.Substring(0, Globals.p1BackAxis.Length - 1), backAxisLocal);
		}
	}

	/// <summary>
	/// Each call replaces both dictionaries with zeroed timers; Add throws if two MenuGlobals
	/// entries share a name, so names must differ across players and kinds.
	/// </summary>
	public static void InitInputFrameTimers()
	{
		buttonInputToFrameTimers = new Dictionary<string, int>();
		axisInputToFrameTimers = new Dictionary<string, int>();
		
		for (int i = 0; i < Globals.maxPlayers; i++)
		{
			buttonInputToFrameTimers.Add(MenuGlobals.jumpAxis[i], 0);
			buttonInputToFrameTimers.Add(MenuGlobals.pauseAxis[i], 0);
			buttonInputToFrameTimers.Add(MenuGlobals.backAxis[i], 0);

			axisInputToFrameTimers.Add(MenuGlobals.moveAxis[i], 0);
			axisInputToFrameTimers.Add(MenuGlobals.vertMoveAxis[i], 0);
		}
	}

	// Update is called once per frame
	void Update() 
	{
		int i;
		for (i = 0; i < Globals.maxPlayers; i++)
		{
			// Each non-stay slot goes back to zero and non-local, giving one-frame lifetimes to
			// StubInput and StubInputLocal values.
			if (!jumpAxisStay[i])
			{
				if (jumpAxis[i] != 0)
					Debug.Log("Clearing jumpAxis " + i);
				jumpAxisLocal[i] = false;
				jumpAxis[i] = 0;
			}
			if (!moveAxisStay[i])
			{
				if (moveAxis[i] != 0)
					Debug.Log("Clearing moveAxis " + i);
				moveAxisLocal[i] = false;
				moveAxis[i] = 0;
			}
			if (!vertMoveAxisStay[i])
			{
				if (vertMoveAxis[i] != 0)
					Debug.Log("Clearing vertMoveAxis " + i);
				vertMoveAxisLocal[i] = false;
				vertMoveAxis[i] = 0;
			}
			if (!pauseAxisStay[i])
			{
				if (pauseAxis[i] != 0)
					Debug.Log("Clearing pauseAxis " + i);
				pauseAxisLocal[i] = false;
				pauseAxis[i] = 0;
			}
			if (!backAxisStay[i])
			{
				if (backAxis[i] != 0)
					Debug.Log("Clearing backAxis " + i);
				backAxisLocal[i] = false;
				backAxis[i] = 0;
			}
		}
		
		// Runs after the clearing pass, so inputs it stubs this frame survive until the next
		// Update.
		MultiPlayerCommon.MultiplayerReceiver();

		//Increment our input timers
		List<string> keys = new List<string>(buttonInputToFrameTimers.Keys);
		foreach(string key in keys)
		{
			buttonInputToFrameTimers[key] += 1;
		}
		
		keys = new List<string>(axisInputToFrameTimers.Keys);
		foreach(string key in keys)
		{
			axisInputToFrameTimers[key] += 1;
		}
		
		MultiPlayerCommon.ForwardOnlineInput();
	}
	
	/// <summary>
	/// Only the first item queued into an empty queue gets offset 0; later ones keep offsetTime.
	/// Example: queueing with offset 5 into an empty queue stores 0, a second call stores 5.
	/// </summary>
	public static void QueueStubInput(string axis, int plyr, int offsetTime, float val, Queue<QueuedInput> inputQueue)
	{
		QueuedInput qi = new QueuedInput();
		qi.AxisRaw = axis;
		qi.Player = plyr;
		if(inputQueue.Count == 0)
		{
			qi.FrameOffest = 0;
		}
		else
		{
			qi.FrameOffest = offsetTime;
		}
		qi.Value = val;
		qi.StubLocal = false;
		qi.StubStay = false;
		
		inputQueue.Enqueue(qi);
	}
	
	/// <summary>
	/// Always stores offsetTime as given, even into an empty queue, and marks the item as stay.
	/// </summary>
	public static void QueueStubInputStay(string axis, int plyr, int offsetTime, float val, Queue<QueuedInput> inputQueue)
	{
		
		QueuedInput qi = new QueuedInput();
		qi.AxisRaw = axis;
		qi.Player = plyr;
		qi.FrameOffest = offsetTime;
		qi.Value = val;
		
		qi.StubLocal = false;
		qi.StubStay = true;
		
		inputQueue.Enqueue(qi);
	}
	
	/// <summary>
	/// plyr is 1-based; the value counts for one frame but is not flagged as stubbed.
	/// </summary>
	public static void StubInputLocal(string axis, int plyr, float val)
	{
		int pl = plyr - 1;
		inputMapping[axis][pl] = val;
		localMapping[axis][pl] = true;
		stayMapping[axis][pl] = false;
	}

	public static void StubInput(string axis, int plyr, float val)
	{
		int pl = plyr - 1;
		Debug.Log(Time.time + " Stubbing input " + axis + plyr + ". val " + val);
		inputMapping[axis][pl] = val;
		localMapping[axis][pl] = false;
		stayMapping[axis][pl] = false;
	}
	
	/// <summary>
	/// Value persists across Updates until a non-stay Stub call for the same axis and player clears
	/// the flag.
	/// </summary>
	public static void StubInputStay(string axis, int plyr, float val)
	{
		int pl = plyr - 1;
		Debug.Log(Time.time + " Stubbing input " + axis + plyr + " stay. val " + val);
		inputMapping[axis][pl] = val;
		localMapping[axis][pl] = false;
		stayMapping[axis][pl] = true;
	}

	/// <summary>
	/// Example: "Horizontal2" gives index 1 and key "Horizontal", returning
	/// Input.GetAxis("Horizontal2") plus the stub for player 2. The name must end in a digit from 1
	/// to maxPlayers or parsing or indexing throws. Before Start builds the tables only the Unity
	/// value is returned.
	/// </summary>
	public static float GetAxis(string axis, ref bool stubbed)
	{
		float retVal = 0;
		int pl = int.Parse(axis.Substring(axis.Length - 1)) - 1;
		string ax = axis.Substring(0, axis.Length - 1);
		stubbed = false;
		retVal = Input.GetAxis(axis);
		if (null != inputMapping)
		{
			retVal += inputMapping[ax][pl];
			if(!localMapping[ax][pl] && inputMapping[ax][pl] != 0)
			{
				stubbed = true;
			}
		}
		return retVal;
	}
	
	/// <summary>
	/// Unlike GetAxis, stubbed is never set to false here, so callers must reset it before calling.
	/// </summary>
	public static float GetAxisRaw(string axis, ref bool stubbed)
	{
		float retVal = 0;
		int pl = int.Parse(axis.Substring(axis.Length - 1)) - 1;
		string ax = axis.Substring(0, axis.Length - 1);
		retVal = Input.GetAxisRaw(axis);
		if (null != inputMapping)
		{
			retVal += inputMapping[ax][pl];
			if(!localMapping[ax][pl] && inputMapping[ax][pl] != 0)
			{
				stubbed = true;
			}
		}
		return retVal;
	}
}
