/*
 * Toggles the Pauser once per fresh press of any player's pause axis and, with online play on,
 * sends presses not flagged as online on as a pause input.
 */
using UnityEngine;

public class PauseInputManager : MonoBehaviour {
	
	private Pauser pauser;
	private bool keyDown;

	void Start () 
	{
		keyDown = false;
		pauser = GetComponent<Pauser>();
	}
	
	void Update () 
	{
		bool anyPressed = false;
		for(int i = 0; i < Globals.playerCount; i++){
			bool online = false;
			if(InputWrapper.GetAxisRaw(MenuGlobals.pauseAxis[i], ref online) != 0)
			{
				anyPressed = true;
				if(!keyDown)
				{
					keyDown = true;
					Debug.Log(Time.time+ " Toggle Pause");
					pauser.TogglePause(i);

					if(!online && Globals.onlineEnabled){
 						MultiPlayerCommon.SendOnlineInput(MultiPlayerCommon.input_ids.PAUSE, 1f);
					}

				}
			}
		}
		// Stays true while any axis is held, so a held key toggles only once.
		keyDown = anyPressed;
	}
}
