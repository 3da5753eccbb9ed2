/*
 * Turns one player's axis input into gameplay actions each frame, driving the Jump, Fall, Move,
 * Meter and Spike components on the same GameObject. When online play is on, it also mirrors press
 * and release transitions to the network through MultiPlayerCommon.SendOnlineInput. Start fetches
 * the axis names from MenuGlobals by playerNumber and leaves isEnabled false, so Update does
 * nothing until another script sets it. Each frame TryLocalStub runs first and can end the frame
 * early after releasing every held online input. The held flags (onlineJump, onlineMoving,
 * onlineVertUp, onlineVertDown) make each press send one *_STAY message and each release one zero
 * message. The local online player also sends its x/y position about every 0.25 seconds.
 */
using UnityEngine;
using System;

public class InputHandler : MonoBehaviour {
    private string jumpAxis = string.Empty;
    private string moveAxis = string.Empty;
    private string vertAxis = string.Empty;

    private bool jumpPressed;
    private bool onlineMoving;
    private bool onlineVertUp;
    private bool onlineVertDown;
    private bool onlineJump;
    private bool inPlaceJumping;
    private bool inPlaceJumpingStarted;

    private float updatePositionTimer;
    /// <summary>
    /// Minimum seconds between position packets, compared in Update against Time.time minus
    /// updatePositionTimer.
    /// </summary>
    private float updatePositionTime = 0.25f;

    private Vector3 lastPosition;

    /// <summary>
    /// 1-based: it indexes the MenuGlobals axis arrays and Globals.isAI as playerNumber - 1, so it
    /// must be at least 1 before Start runs.
    /// </summary>
    public int playerNumber;

    public bool isEnabled;

    void Start() {
        isEnabled = true;

        jumpPressed = false;

        // The three axis names are read once here, so changing playerNumber later does not change
        // which axes this handler reads.
        jumpAxis = MenuGlobals.jumpAxis[playerNumber - 1];
        moveAxis = MenuGlobals.moveAxis[playerNumber - 1];
        vertAxis = MenuGlobals.vertMoveAxis[playerNumber - 1];

        onlineMoving = false;
        onlineVertUp = false;
        onlineVertDown = false;
        onlineJump = false;
        if (Globals.onlineEnabled) {
            lastPosition = transform.position;
            updatePositionTimer = Time.time;
        }

        // isEnabled ends false here, so Update ignores all input until something sets this public
        // flag to true.
        isEnabled = false;

        inPlaceJumping = false;
        inPlaceJumpingStarted = false;
    }

    /// <summary>
    /// Acts only online, for the player-1 handler, when the local online player is someone else.
    /// Each of the jump, move and vertical axes that is nonzero and not reported as stubbed is
    /// forwarded through StubInputLocal, under the axis name minus its last character, to
    /// Globals.onlinePlayerNum. isStubbed starts true inside that branch and each axis check can
    /// clear or set it, so the result follows the last axis checked. With all three axes at zero
    /// and none stubbed it stays true; outside the branch it is false.
    /// </summary>
    private bool TryLocalStub() {
        bool isStubbed = false;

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

	// Update is called once per frame
	void Update () {
        bool stubbed = false;

        if (isEnabled) {
            float fvert = InputWrapper.GetAxis(moveAxis, ref stubbed);

            if (0 != fvert) {
                stubbed = false;
            }

            // On a diverted frame every held online state is released with a zero message, and the
            // local jump press and fast fall are cancelled, so nothing stays held while this
            // handler skips the frame.
            if (TryLocalStub()) {
                if (Globals.onlineEnabled && onlineJump) {
                    onlineJump = false;
                    MultiPlayerCommon.SendOnlineInput(MultiPlayerCommon.input_ids.JUMP, 0.0f);
                }

                jumpPressed = false;

                if (Globals.onlineEnabled && onlineMoving) {
                    onlineMoving = false;
                    MultiPlayerCommon.SendOnlineInput(MultiPlayerCommon.input_ids.MOVE, 0.0f);
                }

                gameObject.GetComponent<Fall>().CancelFastFall();

                if (Globals.onlineEnabled) {
                    if (onlineVertDown) {
                        onlineVertDown = false;
                        MultiPlayerCommon.SendOnlineInput(MultiPlayerCommon.input_ids.VERT, 0.0f);
                    }

                    if (onlineVertUp) {
                        onlineVertUp = false;
                        MultiPlayerCommon.SendOnlineInput(MultiPlayerCommon.input_ids.VERT, 0.0f);
                    }
                }

                return;
            }

            //Jumpin'
            if ((false == jumpPressed) && (false == inPlaceJumping) && InputWrapper.GetAxis(jumpAxis, ref stubbed) > 0) {
                // Reached on a fresh press outside an in-place jump; holding then takes the
                // ContinueJump branch and a zero reading takes the release branch, while during an
                // in-place jump a held button matches neither. Only input that GetAxis did not
                // report as stubbed is sent online, and onlineJump limits the start message to one
                // per press.
                if ((false == stubbed) && Globals.onlineEnabled && false == onlineJump) {
                    Debug.Log(Time.time + " Sending jump start");
                    onlineJump = true;
                    MultiPlayerCommon.SendOnlineInput(MultiPlayerCommon.input_ids.JUMP_STAY, 1.0f);
                }

                if (!gameObject.GetComponent<Fall>().enabled) {
                    gameObject.GetComponent<Fall>().enabled = true;
                    gameObject.GetComponent<Fall>().StartFall();
                }

                Debug.Log(Time.time + " Player " + playerNumber + " set jump pressed to true.");
                jumpPressed = true;
                GetComponent<Jump>().StartJump();

                // Spike is optional on the player; a missing one is skipped.
                Spike spike = GetComponent<Spike>();
                if (null != spike) {
                    spike.CancelSpike();
                }
            }
            else if ((true == jumpPressed) && (false == inPlaceJumping) && InputWrapper.GetAxis(jumpAxis, ref stubbed) > 0) {
                GetComponent<Jump>().ContinueJump();
            }
            //let go of jump button
            else if ((true == jumpPressed) && InputWrapper.GetAxis(jumpAxis, ref stubbed) == 0) {
                // Release clears both in-place flags so the next up-plus-jump can start a fresh
                // in-place jump, and picks meter-jump mode from whether the Meter is in use at the
                // moment of release.
                if (Globals.onlineEnabled && onlineJump) {
                    Debug.Log(Time.time + " Sending jump stop");
                    onlineJump = false;
                    MultiPlayerCommon.SendOnlineInput(MultiPlayerCommon.input_ids.JUMP, 0.0f);
                }

                jumpPressed = false;
                inPlaceJumping = false;
                inPlaceJumpingStarted = false;
                if (!(GetComponent<Meter>().InUse)) {
                    GetComponent<Jump>().DisableMeterJump();
                }
                else {
                    GetComponent<Jump>().EnableMeterJump();
                }

                Debug.Log(Time.time + " Player " + playerNumber + " set jump pressed to false.");
            }

            stubbed = false;

            //left/right movement
            float hvert = InputWrapper.GetAxis(moveAxis, ref stubbed);
            // Any nonzero horizontal value moves the player and enables Fall if it was off. The
            // first nonzero frame sends MOVE_STAY with that value, and the first zero frame
            // afterwards sends MOVE 0.
            if (hvert != 0) {
                Debug.Log(Time.time + " GetComponent<Fall>().enabled " + GetComponent<Fall>().enabled);
                Debug.Log(Time.time + " Player " + playerNumber + " moved horizontal. stubbed = " + stubbed);

                if ((false == stubbed) && (Globals.onlineEnabled && !onlineMoving)) {
                    onlineMoving = true;
                    MultiPlayerCommon.SendOnlineInput(MultiPlayerCommon.input_ids.MOVE_STAY, hvert);
                }

                if (!gameObject.GetComponent<Fall>().enabled) {
                    gameObject.GetComponent<Fall>().enabled = true;
                    gameObject.GetComponent<Fall>().StartFall();
                }

                stubbed = false;
                gameObject.GetComponent<Move>().DoMove(hvert);
            }
            else if (Globals.onlineEnabled && onlineMoving) {
                onlineMoving = false;
                MultiPlayerCommon.SendOnlineInput(MultiPlayerCommon.input_ids.MOVE, 0.0f);
            }

            stubbed = false;

            //up movement
            float vert = InputWrapper.GetAxis(vertAxis, ref stubbed);
            // Up (positive) requests a fast fall every frame it is held and cancels it otherwise;
            // down (negative) is checked separately below and calls UseMeter.
            if (vert > 0) {
                if ((false == stubbed) && Globals.onlineEnabled && !onlineVertUp) {
                    onlineVertUp = true;
                    MultiPlayerCommon.SendOnlineInput(MultiPlayerCommon.input_ids.VERT_STAY, 1.0f);
                }

                gameObject.GetComponent<Fall>().FastFall();
                if (!gameObject.GetComponent<Fall>().enabled) {
                    gameObject.GetComponent<Fall>().enabled = true;
                    gameObject.GetComponent<Fall>().StartFall();
                }

                //do in-place jump
                if ((false == Globals.isAI[playerNumber - 1]) && jumpPressed) {
                    // With jump held and up pressed, a human player switches to an in-place jump:
                    // fast fall is cancelled again, and StartInPlaceJump runs only on the first
                    // such frame, because inPlaceJumpingStarted stays true until jump is released.
                    inPlaceJumping = true;
                    gameObject.GetComponent<Fall>().CancelFastFall();
                    if (false == inPlaceJumpingStarted) {
                        inPlaceJumpingStarted = true;
                        gameObject.GetComponent<Jump>().StartInPlaceJump();
                    }
                }
            }
            else {
                gameObject.GetComponent<Fall>().CancelFastFall();
            }

            //down movement
            if (vert < 0) {
                if ((false == stubbed) && Globals.onlineEnabled && !onlineVertDown) {
                    onlineVertDown = true;
                    MultiPlayerCommon.SendOnlineInput(MultiPlayerCommon.input_ids.VERT_STAY, -1.0f);
                }

                gameObject.GetComponent<Meter>().UseMeter();
            }

            // On vertical release, VERT 0 is sent once for whichever direction flag was set; if
            // both were set, two messages go out.
            if (Globals.onlineEnabled && 0 == vert) {
                if (onlineVertDown) {
                    onlineVertDown = false;
                    MultiPlayerCommon.SendOnlineInput(MultiPlayerCommon.input_ids.VERT, 0.0f);
                }

                if (onlineVertUp) {
                    onlineVertUp = false;
                    MultiPlayerCommon.SendOnlineInput(MultiPlayerCommon.input_ids.VERT, 0.0f);
                }
            }

            // Only the handler for the local online player sends its position, at most once per
            // updatePositionTime. With 0.25 s and the last send at 10.0, the next goes out on the
            // first frame after 10.25.
            if (Globals.onlineEnabled && (Globals.onlinePlayerNum == gameObject.GetComponent<InputHandler>().playerNumber) && (Time.time - updatePositionTimer > updatePositionTime)) {
                updatePositionTimer = Time.time;
                UpdateOnlinePosition();
            }

            lastPosition = this.transform.position;
        }
	}

    /// <summary>
    /// Packet layout is 11 bytes: byte 0 holds 11 (the buffer size), byte 1 the POSITION id and
    /// byte 2 the online player number. Bytes 3-6 carry x and bytes 7-10 carry y as 4-byte floats
    /// in BitConverter's machine byte order; z is not sent.
    /// </summary>
    private void UpdateOnlinePosition() {
        byte[] sendData = new byte[11];
        sendData[0] = 11;
        sendData[1] = (byte)MultiPlayerCommon.msg_ids.POSITION;
        sendData[2] = (byte)Globals.onlinePlayerNum;

        byte[] posX = BitConverter.GetBytes(this.transform.position.x);
        byte[] posY = BitConverter.GetBytes(this.transform.position.y);
        for (int i = 0; i < 4; ++i) {
            sendData[3 + i] = posX[i];
            sendData[7 + i] = posY[i];
        }
        Globals.sock.Send(sendData);
    }
}
