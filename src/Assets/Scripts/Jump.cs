/*
 * Moves the object upward directly rather than through physics. StartJump begins a jump, and
 * ContinueJump adds upward speed while called within one second of the start. Update moves the
 * transform by the current velocity and subtracts gravity scaled by the time since the jump began.
 * When velocity runs out, the Fall component takes over, or does so 0.1 seconds later if WallStick
 * was called. Five jumps are allowed until ResetJumpCount, and meter jump mode swaps in stronger
 * launch values.
 */
using UnityEngine;

public class Jump : MonoBehaviour {
    public enum JumpEnum {
        maxJumps = 5,
    }

    private float jumpCooldownTimer;
    public float jumpCooldownTime = 0.1f;

    private AudioSource jumpAudioSource;

    private int curJumps;

    private bool jumping;
    private float jumpTimer;
    private float jumpTime = 1.0f;
    private float velocity;
    public float defaultStartVelocity = 14;
    private float startVelocity;
    public float defaultVelocityInc = 180;
    private float velocityInc;
    private float meterStartVelocity;
    private float meterVelocityInc;
    public float gravity = 20;

    private bool wallStick;
    private float wallTimer;
    private float wallTime = 0.1f;

    private bool stretching;
    private float stretchTimer;
    private float stretchTime = 0.1f;
    private Vector3 startScale;
    private Vector3 maxScale;

    void Start() {
        jumpCooldownTimer = 0;
        // With the defaults, meter jumps start at 14 * 1.35 = 18.9 and use an increment of 180 *
        // 1.2 = 216.
        meterStartVelocity = defaultStartVelocity * 1.35f;
        meterVelocityInc = defaultVelocityInc * 1.2f;
        startVelocity = defaultStartVelocity;
        velocityInc = defaultVelocityInc;
        wallStick = false;
        jumping = false;
        startScale = transform.localScale;
        maxScale = new Vector3(startScale.x * 1.7f, startScale.y, startScale.z);
        curJumps = 0;

        jumpAudioSource = gameObject.AddComponent<AudioSource>();
        AudioClip clip = Resources.Load("Audio/Jumping-Sample_Artist") as AudioClip;
        jumpAudioSource.clip = clip;
        jumpAudioSource.loop = false;
        jumpAudioSource.playOnAwake = false;
        jumpAudioSource.maxDistance = 10000;
        jumpAudioSource.minDistance = 0;
        jumpAudioSource.rolloffMode = AudioRolloffMode.Linear;
        jumpAudioSource.spread = 360;
    }

	// Update is called once per frame
	void Update () {
        //squash down
        if (stretching) {
            // For 0.1 seconds after StartJump the scale is held 1.7 times wider in x, and
            // IsJumpAttacking reports true for that same window.
            if (Time.time - stretchTimer < stretchTime) {
                transform.localScale = maxScale;
            }
            else {
                stretching = false;
                transform.localScale = startScale;
            }
        }

        if (velocity > 0) {
            transform.position = new Vector3(transform.position.x,
                transform.position.y + velocity,
                transform.position.z);

            // Velocity is in units per frame, not scaled by deltaTime, and the loss grows with
            // time since the jump began. With gravity 20, each frame loses 2 at 0.1 seconds in and
            // 10 at 0.5 seconds in.
            velocity = velocity - (gravity * (Time.time - jumpTimer));
        } 
        else if (true == jumping) {
            // This runs once, when the upward velocity is spent. A pending wall stick leaves the
            // fall to the wall timer below.
            jumping = false;
            if (false == wallStick) {
                GetComponent<Fall>().StartFall();
                GetComponent<AnimationPlayer>().Play("Idle");
            }
        }

        if (true == wallStick) {
            if ((Time.time - wallTimer) > wallTime) {
                wallStick = false;
                GetComponent<Fall>().StartFall();
            }
        }
	}

    public void EnableMeterJump() {
        startVelocity = meterStartVelocity;
        velocityInc = meterVelocityInc;
    }

    public void DisableMeterJump() {
        startVelocity = defaultStartVelocity;
        velocityInc = defaultVelocityInc;
    }

    public bool IsJumping() {
        return jumping;
    }

    public int CurJumps() {
        return curJumps;
    }

    public void ResetJumpCount() {
        curJumps = 0;
        // Hard difficulty shows no jump counter, so the UI, which displays maxJumps minus
        // curJumps, is only updated on other difficulties.
        if (Globals.difficulty != Globals.DifficultyEnum.DIFFICULTY_HARD) {
            Utility.UpdateJumpUI(Globals.jumpUIs[
                GetComponent<InputHandler>().playerNumber - 1], (int)JumpEnum.maxJumps - curJumps);
        }
    }

    public bool IsJumpAttacking() {
        return stretching;
    }

    //stop the upward velocity of the jump
    public void StartInPlaceJump() {
        if (false == jumping) {
            return;
        }

        // Zeroing velocityInc also stops ContinueJump from adding speed until EnableMeterJump or
        // DisableMeterJump sets it again.
        velocity = 0;
        velocityInc = 0;
    }

    public void StartJump() {
        if ((Time.time - jumpCooldownTimer) > jumpCooldownTime) {
            // The cooldown check comes first, so a press within 0.1 seconds of the last jump is
            // ignored even when jumps remain.
            if (curJumps >= (int)JumpEnum.maxJumps) {
                return;
            }
            Utility.PlaySFX(jumpAudioSource, 1.0f);
            GetComponent<Meter>().AddToMeter();
            GetComponent<AnimationPlayer>().Play("Jump");
            Debug.Log("Player " + GetComponent<InputHandler>().playerNumber + " starting jump");
            jumpCooldownTimer = Time.time;
            ++curJumps;
            if (Globals.difficulty != Globals.DifficultyEnum.DIFFICULTY_HARD){
                Utility.UpdateJumpUI(Globals.jumpUIs[
                    GetComponent<InputHandler>().playerNumber - 1], (int)JumpEnum.maxJumps - curJumps);
            }

            transform.localScale = startScale;
            stretchTimer = Time.time;
            stretching = true;

            jumping = true;
            GetComponent<Fall>().StopFall();

            jumpTimer = Time.time;
            // jumpTimer restarts here, so the gravity loss and the one-second ContinueJump window
            // both count from this jump.
            velocity = startVelocity;
        }
    }

    public void ContinueJump() {
        if ((Time.time - jumpTimer) < jumpTime) {
            // Each call adds deltaTime * velocityInc, for example 180 / 60 = 3 units for a 1/60
            // second frame with the defaults.
            velocity = velocity + (Time.deltaTime * velocityInc);
        }
    }

    public void WallStick() {
        // Only the first call starts the timer, so repeated calls during a stick do not extend it.
        if (false == wallStick) {
            wallStick = true;
            wallTimer = Time.time;
        }
    }
}
