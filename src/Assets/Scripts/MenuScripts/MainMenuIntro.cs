using UnityEngine;

public class MainMenuIntro : MonoBehaviour {

	//the title slides in: this TextMover starts the chain, each mover starts its next
	public void DoMenuIntro() {
		GetComponent<TextMover>().enabled = true;
	}
}
