using UnityEngine;

public class CursorGleam : MonoBehaviour {

	public float gleamTime = 0.3f;
	private float gleamTimer;
	private bool gleaming;

	// Update is called once per frame
	void Update () {
		//sweep the gleam across the cursor once
		if (gleaming) {
			float progress = (Time.time - gleamTimer) / gleamTime;
			if (progress >= 1.0f) {
				gleaming = false;
				progress = 0.0f;
			}
			renderer.material.SetFloat("_GleamPos", progress);
		}
	}

	public void DoGleam() {
		gleaming = true;
		gleamTimer = Time.time;
		renderer.material.SetFloat("_GleamPos", 0.0f);
	}
}
