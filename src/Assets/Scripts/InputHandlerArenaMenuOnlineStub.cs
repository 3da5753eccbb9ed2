/*
 * Each frame, while online play is on, this object is player 1 and the online player number is not
 * 1, this reads player 1's jump, horizontal and vertical axes. It forwards every nonzero reading
 * to InputWrapper.StubInputLocal under Globals.onlinePlayerNum. Start must run first, since it
 * copies playerNumber from the sibling InputHandler and picks the axis names from the MenuGlobals
 * arrays.
 */
using UnityEngine;

public class InputHandlerArenaMenuOnlineStub : MonoBehaviour {
    private string jumpAxis = string.Empty;
    private string moveAxis = string.Empty;
    private string vertAxis = string.Empty;

    private int playerNumber;

	void Start () {
        playerNumber = gameObject.GetComponent<InputHandler>().playerNumber;
        Debug.Log("Victory stub player controller = " + playerNumber);

        // The arrays are indexed from zero while player numbers start at 1, so player 1 reads
        // entry 0.
        jumpAxis = MenuGlobals.jumpAxis[playerNumber - 1];
        moveAxis = MenuGlobals.moveAxis[playerNumber - 1];
        vertAxis = MenuGlobals.vertMoveAxis[playerNumber - 1];
	}
	
	void Update () {
        TryLocalStub();
	}

    private bool TryLocalStub() {
        bool isStubbed = false;

        // Each forwarded value goes under the axis name minus its final character. A GetAxis call
        // that reports stubbed through its ref flag is not forwarded and resets isStubbed to
        // false.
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
}
