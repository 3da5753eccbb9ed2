/*
 * Plays a scripted finisher cutscene on the camera this component is attached to. SpawnFinisher
 * stores the two characters and spawns a scrolling background and an audio source, then sets the
 * flag that lets Update run a per-frame state machine from the camera resize through to DONE. Each
 * state method runs while its timer or distance check holds. When it leaves, it sets the next
 * state and stamps the timers and spawned objects that the next state reads. Fields such as
 * tarPos, kickedMoveDir and streakStartX carry values between states, so each state relies on the
 * earlier ones having run in order.
 */
using UnityEngine;
using System.Collections.Generic;

public class FinisherController : MonoBehaviour {

	/// <summary>
	/// Orthographic size that ResizeCam shrinks the camera to; Start sets it to 200.
	/// </summary>
	private float startSize;
	private float easeRate = 6;
	private Camera cam;
	
	private GameObject kicker;
	private GameObject kicked;
	private GameObject finisherBG;
	private GameObject finisherFG;
	
	private Vector3 tarPos;
	/// <summary>
	/// Units per second subtracted from orthographicSize. At 60 fps one frame removes about 5833
	/// units, so the resize ends on the first frame unless the starting size is larger than that
	/// plus startSize.
	/// </summary>
	private float camResizeRate = 350000.0f;
	private float kickerSpeed;
	
	private float kickerEnterTimer;
	private float kickerEnterTime = 1.2f;
	private float kickerEnterTimer2;
	private float kickerEnterTime2 = 0.5f;
	private float kickerShakeTimer;
	private float kickerShakeTime = 0.1f;
	/// <summary>
	/// Sign and step count for KickerShake's jitter; EaseBG resets both before the kicker enters.
	/// </summary>
	private int kickerDir;
	private int kickerCount;
	private int kickerMaxCount = 2;
	
	private float kickedEnterTimer;
	private float kickedEnterTime = 1.5f;
	private float kickedShakeTimer;
	private float kickedShakeTime = 0.1f;
	private float kickedHoldTimer;
	private float kickedHoldTime = 1.25f;
	private int kickedDir;
	private int kickedCount;
	private int kickedMaxCount = 2;
	
	/// <summary>
	/// Gates everything in Update. Only SpawnFinisher sets it true, and nothing here sets it back.
	/// </summary>
	private bool finishing;
	/// <summary>
	/// Unit XY direction from the background centre (tarPos) towards where EaseBG places the
	/// kicker. The kicker enters along its negative, and the kicked object is pushed along it.
	/// </summary>
	private Vector3 kickedMoveDir;
	
	private float kickerApproachTimer;
	private float kickerApproachTime = 1.0f;
	private float kickerApproachTimer2;
	private float kickerApproachTime2 = 0.5f;
	
	private float hitEffectFadeSpeed = 2;
	private float hitPauseTimer;
	private float hitPauseTime = 1.0f;
	private float spikeTimer;
	private float spikeTime = 2;
	
	private FinisherStateEnum finisherState;
	
	private Texture kickTexture;
	
	private Survival survivalScr;
	private Vector3 victoryTextPos;
	
	private GameObject backDrop;
	private float backDropTarZ;
	
	private GameObject attackStreak;
	private GameObject jumpStreak;
	private float streakStartX;
	private float bgScrollSpeed = 1.4f;
	
	/// <summary>
	/// Counts down from 7 to -1, so 7 - perfectCounter indexes perfectLetter from 0 to 7 and
	/// exactly eight letters spawn.
	/// </summary>
	private int perfectCounter;
	private float perfectTimer;
	private float perfectTime = 0.1f;
	private Vector3 perfectStartTarget;
	private Vector3 perfectSpawnLoc;
	private string[] perfectLetter = { "P", "e", "r", "f", "e", "c", "t", "!", };
	private List<Vector3> perfectTargets;
	private List<GameObject> perfectLetters;
	private Font perfectFont;
	private Material perfectMat;
	
	private AudioSource spikeAudioSource;
	private AudioClip shingClip;
	private AudioClip spikeClip;
	
	/// <summary>
	/// Listed in the order Update visits them; each state's method is the only place that sets the
	/// next one.
	/// </summary>
	private enum FinisherStateEnum {
		RESIZING, EASING, KICKER_ENTERING, KICKER_ENTERING2, KICKED_ENTERING, KICKED_ENTERING2, 
		KICKER_APPROACHING, KICKER_APPROACHING2, HIT_PAUSE, SPIKE, SPIKE2, REMATCH, DONE
	}
	
	void Start () {
		// A y of 0 marks the victory text position as not yet captured; ClearUI relies on this.
		this.victoryTextPos = Vector3.zero;
		this.cam = GetComponent<Camera>();
		this.startSize = 200.0f;
		this.finishing = false;
		
		this.perfectCounter = 7;
		this.perfectTargets = new List<Vector3>();
		this.perfectLetters = new List<GameObject>();
		this.perfectFont = Resources.Load("Fonts/victory_font") as Font;
		this.perfectMat = Resources.Load("Fonts/victory_mat") as Material;
	}
	
	/// <summary>
	/// ClearUI runs only in the first three states. KICKER_APPROACHING2 and HIT_PAUSE skip
	/// ScrollBG, so the background stops moving during the hit.
	/// </summary>
	void Update () {
		if (this.finishing) {
			// Forced back to 1 every frame so the Time.time timers and deltaTime motion run at
			// normal speed, whatever slowed time before.
			Time.timeScale = 1;
			CameraShaker shake = cam.GetComponent<CameraShaker>();
			if (shake != null) {
				shake.enabled = false;
			}
			if (this.finisherState == FinisherStateEnum.RESIZING) {
				ClearUI();
				ResizeCam();
				ScrollBG();
			}
			else if (this.finisherState == FinisherStateEnum.EASING) {
				ClearUI();
				EaseBG();
				ScrollBG();
			}
			else if (this.finisherState == FinisherStateEnum.KICKER_ENTERING) {
				ClearUI();
				KickerEnter();
				ScrollBG();
			}
			else if (this.finisherState == FinisherStateEnum.KICKER_ENTERING2) {
				KickerEnter2();
				ScrollBG();
			}
			else if (this.finisherState == FinisherStateEnum.KICKED_ENTERING) {
				KickerShake();
				KickedEnter();
				ScrollBG();
			}
			else if (this.finisherState == FinisherStateEnum.KICKED_ENTERING2) {
				KickerShake();
				KickedHold();
				ScrollBG();
			}
			else if (this.finisherState == FinisherStateEnum.KICKER_APPROACHING) {
				StretchAttackStreak();
				KickerApproach();
				ScrollBG();
			}
			else if (this.finisherState == FinisherStateEnum.KICKER_APPROACHING2) {
				StretchAttackStreak();
				KickerApproach2();
			}
			else if (this.finisherState == FinisherStateEnum.HIT_PAUSE) {
				HitPause();
			}
			else if (this.finisherState == FinisherStateEnum.SPIKE) {
				ShowPerfect();
				StretchJumpStreak();
				KickerSpike();
				KickedSpike();
				ScrollBG();
			}
			else if (this.finisherState == FinisherStateEnum.SPIKE2) {
				KickedSpike2();
				ScrollBG();
			}
			else if (this.finisherState == FinisherStateEnum.REMATCH) {
				ScrollBG();
				ShowUI();
			}
			else if (this.finisherState == FinisherStateEnum.DONE) {
				ScrollBG();
			}
		} 
	}
	
	/// <summary>
	/// Spawns one letter every perfectTime seconds, then moves every spawned letter toward its own
	/// target. The first tick (counter 7) gives "P" aimed at perfectStartTarget + 0, and the next
	/// gives "e" aimed at + 83. The spawn point is cumulative, shifting by 0, 20, 40 and so on, so
	/// successive letters start 0, 20, 60, 120 units right of the first.
	/// </summary>
	private void ShowPerfect() {
		if (Time.time - perfectTimer > perfectTime && perfectCounter >= 0) {
			GameObject perfect = Utility.CreateTextObject(perfectFont, perfectMat);
			perfect.layer = LayerMask.NameToLayer("Default");
			perfect.transform.localScale *= 13;
			TextMesh t = perfect.GetComponent<TextMesh>();
			t.anchor = TextAnchor.MiddleCenter;
			t.text = perfectLetter[7 - perfectCounter];
			perfectLetters.Add(perfect);
			perfectTargets.Add(perfectStartTarget + new Vector3((7 - perfectCounter) * 83, 0, 0));
			perfectSpawnLoc += new Vector3((7 - perfectCounter) * 20, 0, 0);
			perfect.transform.position = perfectSpawnLoc;
			perfectCounter--;
			perfectTimer = Time.time;
		}
		for (int i = 0; i < perfectTargets.Count; i++) {
			Vector3 dirVec = (perfectTargets[i] - perfectLetters[i].transform.position);
			// Letters travel at 1820 units per second and snap onto the target once within 25
			// units.
			if (dirVec.magnitude > 25) {
				dirVec.Normalize();
				perfectLetters[i].transform.position += dirVec * 1820 * Time.deltaTime;
			}
			else {
				perfectLetters[i].transform.position = perfectTargets[i];
			}
		}
	}
	
	/// <summary>
	/// Mathf.Lerp clamps its factor to 1. At 60 fps, deltaTime * 65 is about 1.08, so the streak
	/// reaches full prefab width in a single frame. Alpha drops by 2 per second, so a fully opaque
	/// streak is transparent after about 0.5 s.
	/// </summary>
	private void StretchJumpStreak() {
		if (jumpStreak.transform.localScale.x < streakStartX) {
			jumpStreak.transform.localScale = new Vector3(Mathf.Lerp(jumpStreak.transform.localScale.x, streakStartX, Time.deltaTime * 65), jumpStreak.transform.localScale.y, jumpStreak.transform.localScale.z);
		}
		Color col = jumpStreak.renderer.material.color;
		col.a -= hitEffectFadeSpeed * Time.deltaTime;
		jumpStreak.renderer.material.color = col;
	}
	
	/// <summary>
	/// At 60 fps the factor is about 0.58, so the width goes from 0 to 58%, then about 82%, closing
	/// in on streakStartX over a few frames.
	/// </summary>
	private void StretchAttackStreak() {
		if (attackStreak.transform.localScale.x < streakStartX) {
			attackStreak.transform.localScale = new Vector3(Mathf.Lerp(attackStreak.transform.localScale.x, streakStartX, Time.deltaTime * 35), attackStreak.transform.localScale.y, attackStreak.transform.localScale.z);
		}
	}
	
	/// <summary>
	/// Scrolls the background texture left by bgScrollSpeed per second. HitPause raises the speed
	/// from 1.4 to 2.1.
	/// </summary>
	private void ScrollBG() {
		Vector2 photoOffset = finisherBG.renderer.material.mainTextureOffset;
		finisherBG.renderer.material.mainTextureOffset = new Vector2(photoOffset.x - Time.deltaTime * bgScrollSpeed, photoOffset.y);
	}
	
	/// <summary>
	/// Sends the kicked object back along -kickedMoveDir at 155 units per second while spinning.
	/// State moves to REMATCH only once kicked.renderer.IsVisibleFrom(cam) returns false.
	/// </summary>
	private void KickedSpike2() {
		kicked.transform.position += -kickedMoveDir * Time.deltaTime * 155;
		kicked.transform.Rotate(new Vector3(0, 1, 0), Time.deltaTime * -1250);
		if (!kicked.renderer.IsVisibleFrom(cam)) {
			this.finisherState = FinisherStateEnum.REMATCH;
		}
	}
	
	/// <summary>
	/// The kicker flies along kickedMoveDir at 1825 units per second for all of SPIKE, with no
	/// stopping point of its own.
	/// </summary>
	private void KickerSpike() {
		kicker.transform.position += kickedMoveDir * Time.deltaTime * 1825;
	}
	
	private void KickedSpike() {
		kicked.transform.position += kickedMoveDir * Time.deltaTime * 55;
		kicked.transform.Rotate(new Vector3(0, 1, 0), Time.deltaTime * -1250);
		// spikeTimer is stamped when HitPause ends, so SPIKE lasts spikeTime (2 s). The jump
		// streak is destroyed here because only SPIKE stretches and fades it.
		if (Time.time - this.spikeTimer > this.spikeTime) {
			this.finisherState = FinisherStateEnum.SPIKE2;
			Destroy(jumpStreak);
		}
	}
	
	/// <summary>
	/// Holds everything still for hitPauseTime. It then sets up SPIKE: stamps the spike timer,
	/// speeds up the scroll, spawns the jump streak at the kicker with zero width for
	/// StretchJumpStreak to grow, rearms the letter sequence and plays the spike clip.
	/// </summary>
	private void HitPause() {
		if (Time.time - hitPauseTimer > hitPauseTime) {
			this.finisherState = FinisherStateEnum.SPIKE;
			this.spikeTimer = Time.time;
			bgScrollSpeed *= 1.5f;
			jumpStreak = Instantiate(Resources.Load("Prefabs/ScrollerJumpStreak")) as GameObject;
			streakStartX = jumpStreak.transform.localScale.x;
			jumpStreak.transform.position = kicker.transform.position;
			// Same 0.015 depth offset from the kicked object as the attack streak, 0.005 beyond
			// the hit effect's 0.01.
			jumpStreak.transform.position = new Vector3(jumpStreak.transform.position.x, jumpStreak.transform.position.y, kicked.transform.position.z - 0.015f);
			jumpStreak.transform.rotation = kicker.transform.rotation;
			jumpStreak.transform.localScale = new Vector3(0, jumpStreak.transform.localScale.y, jumpStreak.transform.localScale.z);
			perfectCounter = 7;
			// Zero makes the first letter appear on the first SPIKE frame.
			perfectTimer = 0;
			// Letters land 83 units apart starting 280 left of the background centre, so "!"
			// (index 7) lands at 7 * 83 - 280 = 301 right of the centre. They fly in from 500 left
			// and 300 up.
			perfectStartTarget = finisherBG.transform.position + new Vector3(-280, 0, -0.3f);
			perfectSpawnLoc = perfectStartTarget + new Vector3(-500, 300, 0);
			spikeAudioSource.clip = spikeClip;
			Utility.PlaySFX(spikeAudioSource, 1);
		}
	}
	
	/// <summary>
	/// For kickerApproachTime2 (0.5 s), fades the hit effect and attack streak at 2 alpha per
	/// second, which removes about 1 alpha. After that, both are destroyed and the hit pause
	/// starts.
	/// </summary>
	private void KickerApproach2() {
		if (Time.time - kickerApproachTimer2 < kickerApproachTime2) {
			Color col = finisherFG.renderer.material.color;
			col.a -= hitEffectFadeSpeed * Time.deltaTime;
			finisherFG.renderer.material.color = col;
			col = attackStreak.renderer.material.color;
			col.a -= hitEffectFadeSpeed * Time.deltaTime;
			attackStreak.renderer.material.color = col;
		}
		else {
			this.finisherState = FinisherStateEnum.HIT_PAUSE;
			kickerApproachTimer2 = Time.time;
			Destroy(finisherFG);
			Destroy(attackStreak);
			this.hitPauseTimer = Time.time;
		}
	}
	
	/// <summary>
	/// Waits kickerApproachTime (1 s) while Update stretches the attack streak, then hands over to
	/// the fade stage.
	/// </summary>
	private void KickerApproach() {
		if (Time.time - kickerApproachTimer >= kickerApproachTime) {
			this.finisherState = FinisherStateEnum.KICKER_APPROACHING2;
			kickerApproachTimer2 = Time.time;
		}
	}
	
	/// <summary>
	/// The kicked object keeps jittering in place for 1.25 s. Then the hit is set up: the shing
	/// clip plays, a hit-effect overlay is placed on the background, and an attack streak starts at
	/// the kicker turned 185 degrees about Y with zero width. The kicker is moved onto the kicked
	/// object and given the kick texture.
	/// </summary>
	private void KickedHold() {
		KickedShake();
		if (Time.time - kickedHoldTimer >= kickedHoldTime) {
			spikeAudioSource.clip = shingClip;
			Utility.PlaySFX(spikeAudioSource, 7);
			this.finisherState = FinisherStateEnum.KICKER_APPROACHING;
			finisherFG = Instantiate(Resources.Load("Prefabs/ScrollerHitEffect")) as GameObject;
			finisherFG.transform.position = finisherBG.transform.position;
			finisherFG.transform.position = new Vector3(finisherFG.transform.position.x, finisherFG.transform.position.y, kicked.transform.position.z - 0.01f);
			finisherFG.transform.rotation = finisherBG.transform.rotation;
			finisherFG.transform.localScale = new Vector3(finisherFG.transform.localScale.x, finisherFG.transform.localScale.y, finisherFG.transform.localScale.z);
			attackStreak = Instantiate(Resources.Load("Prefabs/ScollerStreakAttack")) as GameObject;
			streakStartX = attackStreak.transform.localScale.x;
			attackStreak.transform.position = kicker.transform.position;
			attackStreak.transform.position = new Vector3(attackStreak.transform.position.x, attackStreak.transform.position.y, kicked.transform.position.z - 0.015f);
			attackStreak.transform.rotation = kicker.transform.rotation;
			attackStreak.transform.Rotate(new Vector3(0, 1, 0), 185);
			attackStreak.transform.localScale = new Vector3(0, attackStreak.transform.localScale.y, attackStreak.transform.localScale.z);
			kickerApproachTimer = Time.time;
			// Offsets the kicker by 0.6 of its own width along kickedMoveDir. A kicker 100 units
			// wide lands 60 units from the kicked object, 0.01 closer in z.
			kicker.transform.position = kicked.transform.position + kickedMoveDir * (kicker.renderer.bounds.size.x * 0.6f) + new Vector3(0, 0, -0.01f);
			kicker.renderer.material.mainTexture = kickTexture;
		}
	}
	
	/// <summary>
	/// The kicked object slides along kickedMoveDir at 200 units per second for 1.5 s, about 300
	/// units, while jittering.
	/// </summary>
	private void KickedEnter() {
		kicked.transform.position += kickedMoveDir * Time.deltaTime * 200; 
		KickedShake();
		if (Time.time - kickedEnterTimer >= kickedEnterTime) {
			kickedHoldTimer = Time.time;
			this.finisherState = FinisherStateEnum.KICKED_ENTERING2;
		}
	}
	
	/// <summary>
	/// Steps the object every 0.1 s. Starting from count 0 and dir -1, the moves are -3, -3, +9,
	/// then +3, +3, -9, so each six-tick cycle returns to the starting x.
	/// </summary>
	private void KickedShake() {
		if (Time.time - this.kickedShakeTimer >= this.kickedShakeTime) {
			float dist = 3;
			this.kickedShakeTimer = Time.time;
			this.kickedCount += 1;
			if (this.kickedCount > this.kickedMaxCount) {
				this.kickedCount = 0;
				this.kickedDir *= -1;
				dist *= (this.kickedMaxCount + 1);
			}
			kicked.transform.position = kicked.transform.position + new Vector3(this.kickedDir * dist, 0, 0);
		}
	}

	/// <summary>
	/// The kicker slides toward the background centre along -kickedMoveDir at 200 units per second
	/// for 1.2 s (about 240 units) while jittering.
	/// </summary>
	private void KickerEnter() {
		KickerShake();
		kicker.transform.position += -kickedMoveDir * Time.deltaTime * 200; 
		if (Time.time - kickerEnterTimer >= kickerEnterTime) {
			this.finisherState = FinisherStateEnum.KICKER_ENTERING2;
			kickerEnterTimer2 = Time.time;
		}
	}
	
	/// <summary>
	/// The kicker holds and jitters for 0.5 s. The kicked object is then placed one background
	/// width from the kicker on the -kickedMoveDir side, so KickedEnter moves it back toward the
	/// kicker.
	/// </summary>
	private void KickerEnter2() {
		KickerShake();
		if (Time.time - kickerEnterTimer2 >= kickerEnterTime2) {
			this.finisherState = FinisherStateEnum.KICKED_ENTERING;
			kicked.transform.position = kicker.transform.position + kickedMoveDir * -finisherBG.renderer.bounds.size.x;
			Quaternion rotation = Quaternion.Euler(new Vector3(30f, 90f, 270));
			kicked.transform.rotation = rotation;
			kickedEnterTimer = Time.time;
			// Stamped here so the first kicked jitter comes one kickedShakeTime after entry, not
			// at once.
			kickedShakeTimer = Time.time;
		}
	}
	
	/// <summary>
	/// Same six-tick jitter pattern as KickedShake, applied to the kicker.
	/// </summary>
	private void KickerShake() {
		if (Time.time - this.kickerShakeTimer >= this.kickerShakeTime) {
			float dist = 3;
			this.kickerShakeTimer = Time.time;
			this.kickerCount += 1;
			if (this.kickerCount > this.kickerMaxCount) {
				this.kickerCount = 0;
				this.kickerDir *= -1;
				dist *= (this.kickerMaxCount + 1);
			}
			kicker.transform.position = kicker.transform.position + new Vector3(this.kickerDir * dist, 0, 0);
		}
	}
	
	/// <summary>
	/// Lerps the background toward tarPos by deltaTime * min(dist, 5), so the step shrinks as it
	/// nears. At dist 3 and 60 fps it covers 5% of the gap per frame. The backdrop's z scale grows
	/// from 0 toward backDropTarZ at the same time.
	/// </summary>
	private void EaseBG() {
		float dist = Mathf.Abs(Vector3.Distance(finisherBG.transform.position, this.tarPos));
		Debug.Log (Time.time + " Ease dist " + dist);
		if (dist > 2) {
			if (dist > 5) dist = 5;
			finisherBG.transform.position = Vector3.Lerp(finisherBG.transform.position, tarPos, Time.deltaTime * dist);
			backDrop.transform.localScale = new Vector3(backDrop.transform.localScale.x, backDrop.transform.localScale.y, Mathf.Lerp(backDrop.transform.localScale.z, backDropTarZ, Time.deltaTime * 7));
		}
		else {
			finisherBG.transform.position = tarPos;
			this.finisherState = FinisherStateEnum.KICKER_ENTERING;
			// Uses the kicker's depth so that the placement and kickedMoveDir below ignore the
			// background's z.
			tarPos = new Vector3(tarPos.x, tarPos.y, kicker.transform.position.z);
			kicker.transform.position = tarPos + new Vector3(finisherBG.renderer.bounds.size.x * 0.7f, kicker.renderer.bounds.size.y / 2, 0);
			kicker.transform.localScale = new Vector3(-kicker.transform.localScale.x, kicker.transform.localScale.y, kicker.transform.localScale.z);
			// RotateAround swings the kicker's position 45 degrees about the centre. The next line
			// replaces only its rotation, so the swung position is kept.
			kicker.transform.RotateAround(tarPos, new Vector3(0, 0, 1), 45f);
			kicker.transform.rotation = Quaternion.Euler(new Vector3(330f, 270f, 90));
			kickerShakeTimer = Time.time;
			kickerEnterTimer = Time.time;
			kickerCount = 0;
			kickerDir = -1;
			kickedCount = 0;
			kickedDir = -1;
			kickedMoveDir = kicker.transform.position - tarPos;
			kickedMoveDir.Normalize();
			kickedMoveDir = new Vector3(kickedMoveDir.x, kickedMoveDir.y, 0);
			// Snaps the backdrop to full depth in case the lerp had not reached it.
			backDrop.transform.localScale = new Vector3(backDrop.transform.localScale.x, backDrop.transform.localScale.y, backDropTarZ);
		}
	}
		
	/// <summary>
	/// Shrinks the camera until orthographicSize reaches startSize, then clamps and lays out the
	/// next stage. camX is the world x of the screen's left edge, so the background is placed with
	/// its right edge there before being rotated. tarPos becomes the camera centre at the
	/// background's depth. The backdrop starts with zero z scale just behind it.
	/// </summary>
	private void ResizeCam() {
		cam.orthographicSize -= this.camResizeRate * Time.deltaTime;
		if (cam.orthographicSize <= startSize) {
			cam.orthographicSize = startSize;
		
			finisherBG.transform.position = new Vector3(transform.position.x, transform.position.y, finisherBG.transform.position.z);
			float camX = cam.ScreenToWorldPoint(new Vector3(0, 0, finisherBG.transform.position.z)).x;
			finisherBG.transform.position = new Vector3(camX - finisherBG.renderer.bounds.size.x / 2, transform.position.y, finisherBG.transform.position.z);
		
			finisherBG.transform.RotateAround(new Vector3(0, 0, 1), -65.0f);
			
			this.finisherState = FinisherStateEnum.EASING;
			tarPos = new Vector3(transform.position.x, transform.position.y, finisherBG.transform.position.z);
			backDrop = Instantiate(Resources.Load("Prefabs/ScrollerBackDrop")) as GameObject;
			backDrop.transform.position = tarPos + new Vector3(0, 0, 0.01f);
			backDropTarZ = backDrop.transform.localScale.z;
			backDrop.transform.localScale = new Vector3(backDrop.transform.localScale.x, backDrop.transform.localScale.y, 0);
		}
	}
	
	/// <summary>
	/// Entry point that starts the cutscene. It relies on Start having set cam. It also needs a
	/// GUICam object with a Survival component, since survivalScr is used by ClearUI every early
	/// frame.
	/// </summary>
	public void SpawnFinisher(GameObject _kicker, GameObject _kicked, Texture _kickTex) {
		this.finisherState = FinisherStateEnum.RESIZING;
		kicked = _kicked;
		kicker = _kicker;
		kickTexture = _kickTex;
		finisherBG = Instantiate(Resources.Load("Prefabs/ScrollerBG")) as GameObject;
		// Starts the background 0.01 beyond the kicker in z.
		finisherBG.transform.position = new Vector3(0, 5000, kicker.transform.position.z + 0.01f);
		this.finishing = true;
		this.cam.GetComponent<CameraMover>().enabled = false;
		survivalScr = GameObject.Find("GUICam").GetComponent<Survival>();
		
		spikeAudioSource = finisherBG.AddComponent<AudioSource>();
		spikeClip = Resources.Load("Audio/spike") as AudioClip;
		shingClip = Resources.Load("Audio/shing4b") as AudioClip;
		spikeAudioSource.clip = this.spikeClip;
		spikeAudioSource.loop = false;
		spikeAudioSource.playOnAwake = false;
		spikeAudioSource.maxDistance = 10000;
		spikeAudioSource.minDistance = 0;
		// Logarithmic rolloff from 0 to 10000 units with a full 360 spread.
		spikeAudioSource.rolloffMode = AudioRolloffMode.Logarithmic;
		spikeAudioSource.spread = 360;
		// Published through Globals so other code can reach the finisher's audio source.
		Globals.lastSpikeAudio = spikeAudioSource;
	}
	
	/// <summary>
	/// Hides meters, their backgrounds, player names and stock icons for every index of
	/// Globals.meterUIs. The parallel lists must be at least that long, and each stocks[i] must
	/// hold stockCount entries, each with a child.
	/// </summary>
	private void ClearUI() {
		for (int i = Globals.meterUIs.Count - 1; i >= 0; i--) {
			Globals.meterUIs[i].renderer.enabled = Globals.meterBGUIs[i].renderer.enabled = Globals.meterBGBGUIs[i].renderer.enabled = Globals.playerNames[i].renderer.enabled = false;
			for (int j = 0; j < Globals.stockCount; j++) {
				survivalScr.stocks[i][j].transform.GetChild(0).renderer.enabled = false;
			}
		}
		// Captures and pushes the victory text 100 units toward -z once. A captured y of 0 reads
		// as not captured, so the lookup would repeat.
		if (victoryTextPos.y == 0) {
			GameObject victoryText = GameObject.Find("VictoryText");
			if (victoryText != null) {
				victoryTextPos = victoryText.transform.position;
				victoryText.transform.position = victoryText.transform.position + new Vector3(0, 0, -100);
			}
		}
	}
	
	/// <summary>
	/// Runs in a single frame because it sets DONE. It restores the victory text and gives menu
	/// input to the winner, or failing that to the first tagged player whose playerNumber is 1. If
	/// no player matches, no menu input is added.
	/// </summary>
	private void ShowUI() {
		GameObject victoryText = GameObject.Find("VictoryText");
		if (victoryText != null) {
			victoryText.transform.position = victoryTextPos;
		}
		this.finisherState = FinisherStateEnum.DONE;
		if (Globals.winner != null) {
			Globals.winner.AddComponent<InputHandlerArenaMenu>();
		}
		else {
			GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
			for (int i = 0; i < players.Length; i++) {
				if (players[i].GetComponent<InputHandler>().playerNumber == 1) {
					players[i].AddComponent<InputHandlerArenaMenu>();
					break;
				}
			}
		}
	}
}
