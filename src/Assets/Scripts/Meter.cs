/*
 * Runs a per-player meter that fills in 5% steps and, once exactly full, can be spent on a meter
 * jump and trail effect while it drains. Update drains the bar and calls CancelUseMeter at empty,
 * which allows filling again. Update looks up the bar in Globals.meterUIs by player number, so
 * that entry must exist before the first frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class Meter : MonoBehaviour {
	/// <summary>
	/// Width of the foreground bar at full charge, recorded by Utility.SpawnMeter and shared by
	/// every Meter.
	/// </summary>
	public static float fullMeterX;
	float completion;
	bool canAddToMeter;
	float meterDecayRate;

	static Color useColor = Color.red;
	static Color flashColor = Color.white;
	static Color stockColor = Color.yellow;

	float flashTimer;
	List<float> flashTimers;
	bool meterFlashing;
	int flashIdx;
	float flashTimeFull = 0.25f;
	float flashTimeUse = 0.15f;
	float flashTimerReset = 0.05f;
	List<Color> colors;
	GameObject fgMeter;
	
	public bool InUse;

	// Use this for initialization
	void Start()
	{
		colors = new List<Color>();
		colors.Add(Color.white);
		colors.Add(Color.yellow);
		completion = 0;
		canAddToMeter = true;
		meterDecayRate = 0.2f;
		meterFlashing = false;
		fgMeter = null;
		flashTimers = new List<float>();
		flashTimers.Add(flashTimerReset);
		flashTimers.Add(0);

		InUse = false;
	}
	
	// Update is called once per frame
	void Update() {
		if(fgMeter == null)
		{
			// Player numbers start at 1, so player 1 uses index 0.
			fgMeter = Globals.meterUIs[this.GetComponent<InputHandler>().playerNumber - 1];
		}

		if(!this.canAddToMeter)
		{
			// At a rate of 0.2 per second, a full meter drains in 5 seconds.
			completion -= this.meterDecayRate * Time.deltaTime;
			if(completion < 0)
			{
				completion = 0;
				// Canceling sets canAddToMeter back to true, which stops the drain on later
				// frames.
				CancelUseMeter();
			}
			Vector3 scale = fgMeter.transform.localScale;
			fgMeter.transform.localScale = new Vector3(this.completion * Meter.fullMeterX, scale.y, scale.z);
		}

		if(meterFlashing)
		{
			FlashMeter();
		}
	}

	void FlashMeter()
	{
		// Phase 0 (white) lasts flashTimers[0] and phase 1 (the StartFlash colour) lasts
		// flashTimers[1]. For a full meter that gives 0.05 s of white, then 0.25 s of yellow,
		// repeating.
		if(Time.time - this.flashTimer > flashTimers[flashIdx])
		{
			this.flashTimer = Time.time;

			flashIdx++;
			if(flashIdx > 1)
				flashIdx = 0;

			fgMeter.renderer.material.color = colors[flashIdx];
		}
	}

	public void CancelUseMeter()
	{
		// Stop using, disable meter jump
		InUse = false;
		fgMeter.renderer.material.color = Meter.stockColor;
		this.canAddToMeter = true;
		this.meterFlashing = false;

		/* Jump Capability */
		this.gameObject.GetComponent<Jump>().DisableMeterJump();

		if(this.gameObject.GetComponent<TrailEffect>() != null)
			this.gameObject.GetComponent<TrailEffect>().DestroyTrailEffect();
	}

	public void UseMeter()
	{
		// The exact comparison holds because AddToMeter clamps completion to exactly 1f.
		if(completion == 1)
		{
			// Begin use, make use color, prevent meter addition
			InUse = true;
			fgMeter.renderer.material.color = Meter.useColor;
			this.canAddToMeter = false;

			/* Jump Capability */
			this.gameObject.GetComponent<Jump>().EnableMeterJump();

			this.gameObject.AddComponent<TrailEffect>();

			this.StartFlash(Meter.useColor, this.flashTimeUse, this.flashTimerReset);
		}
	}

	public void AddToMeter()
	{
		if(this.canAddToMeter)
		{
			// It takes twenty calls to fill the meter from empty.
			this.completion += 0.05f;
			if(this.completion > 1f)
			{
				this.completion = 1f;
			}

			if(!this.meterFlashing && this.completion == 1f)
				this.StartFlash(Meter.stockColor, this.flashTimeFull, this.flashTimerReset);

			Vector3 scale = fgMeter.transform.localScale;
			fgMeter.transform.localScale = new Vector3(this.completion * Meter.fullMeterX, scale.y, scale.z);
		}
	}

	void StartFlash(Color col, float ftc, float ftw)
	{
		flashIdx = 0;
		this.meterFlashing = true;
		colors[1] = col;
		this.flashTimer = Time.time;
		flashTimers[0] = ftw;
		flashTimers[1] = ftc;
	}
}
