/*
 * On a hit, shows a half-transparent overlay in front of the GUI camera, with its texture offset
 * by the hit position. It then jitters this object each frame until shakeTime seconds of real time
 * pass, and hides the overlay again.
 */
using UnityEngine;

public class HitEffect : MonoBehaviour {

	private int moveCount;
	private int maxMoveCount = 3;
	private int moveDirX;
	private int moveDirY;
	private float moveDist = 6;

	private Renderer shakeEffectRenderer;
	private float shakeTimer;
	private float shakeTime = 1.0f;
	private bool doHitEffect;

	private Vector3 startPos;
	private Camera mainCam;

	void Start () {
		moveCount = 1;
		moveDirX = -1;
		moveDirY = -1;
		GameObject effectGo = Instantiate(Resources.Load("Prefabs/HitEffect")) as GameObject;
		effectGo.transform.position = GameObject.Find("GUICam").transform.position + new Vector3(0,0,5.1f);
		shakeEffectRenderer = effectGo.transform.GetChild(0).renderer;
		doHitEffect = false;

		mainCam = GameObject.Find("Main Camera").GetComponent<Camera>();
	}
	
	// Update is called once per frame
	void Update () {

		// Real time ignores Time.timeScale. Since shakeTimer starts at 0, the overlay is also
		// forced transparent once a second passes with no hit.
		if(Time.realtimeSinceStartup - shakeTimer > shakeTime) {
			doHitEffect = false;
			Color c = shakeEffectRenderer.material.color;
			c.a = 0f;
			shakeEffectRenderer.material.color = c;
		}

		if(doHitEffect) {
			moveCount++;
			// From the start values the steps go (-6,-6), (6,-6), then Y flips every third step:
			// (-6,6), (6,6), (-6,6), (6,-6) and so on.
			transform.position += new Vector3(moveDirX * moveDist, moveDirY * moveDist, 0);
			moveDirX = -moveDirX;
			if(moveCount == maxMoveCount) {
				moveCount = 0;
				moveDirY = -moveDirY;
			}

		}
	}

	public void DoHitEffect(Vector3 hitPos) {
		Color c = shakeEffectRenderer.material.color;
		c.a = 0.5f;
		shakeEffectRenderer.material.color = c;
		shakeEffectRenderer.material.mainTextureOffset = Vector2.zero;

		// A hit at x = 250 gives 250/500*0.1 = 0.05; y is taken relative to the main camera and
		// divided by 800.
		float xoffset = hitPos.x/500f;
		xoffset *= 0.1f;

		float yoffset = (hitPos.y-mainCam.transform.position.y)/800f;
		yoffset *= 0.1f;
			
		shakeEffectRenderer.material.mainTextureOffset = new Vector2(xoffset, yoffset);
	
		shakeTimer = Time.realtimeSinceStartup;
		doHitEffect = true;

	}

	public void CancelHitEffect() {
		doHitEffect = false;
		Color c = shakeEffectRenderer.material.color;
		c.a = 0f;
		shakeEffectRenderer.material.color = c;
	}
}
