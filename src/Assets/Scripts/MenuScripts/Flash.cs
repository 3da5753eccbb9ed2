using UnityEngine;

public class Flash : MonoBehaviour {

	public Color flashColor = Color.yellow;
	public float flashTime = 0.1f;
	private float flashTimer;
	private bool flashing;
	private Color endColor;

	// Update is called once per frame
	void Update () {
		if (flashing && Time.time - flashTimer > flashTime) {
			flashing = false;
			FlashRenderer().material.color = endColor;
		}
	}

	//show the flash color briefly, then the given color
	public void DoFlash(Color color) {
		endColor = color;
		flashing = true;
		flashTimer = Time.time;
		FlashRenderer().material.color = flashColor;
	}

	//selectors are seen through their first child
	private Renderer FlashRenderer() {
		if (renderer != null)
			return renderer;
		return transform.GetChild(0).renderer;
	}
}
