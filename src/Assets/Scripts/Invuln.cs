/*
 * SetInvuln starts a 1.5 second invulnerable window. During it, Update toggles the material alpha
 * between 0.5 and 1.0 every 0.2 seconds, then restores full opacity when the window ends. IsInvuln
 * lets other code query the state.
 */
using UnityEngine;

public class Invuln : MonoBehaviour {
    private bool isInvuln;
    private float invulnTimer;
    private float invulvFlashTimer;
    private float alpha;

    private float invulnTime = 1.5f;
    private float invulvFlashTime = 0.2f;

    void Start() {
        isInvuln = false;
        alpha = 0.5f;
    }

	void Update () {
        if (isInvuln) {
            if (Time.time - invulnTimer < invulnTime) {
                if (Time.time - invulvFlashTimer >= invulvFlashTime) {
                    invulvFlashTimer = Time.time;
                    Color temp = renderer.material.color;
                    // The exact comparison works because this class only assigns 1.0 or 0.5, so
                    // the first toggle after SetInvuln raises alpha to 1.0.
                    if (temp.a == 1.0f) {
                        temp.a = alpha;
                    }
                    else {
                        temp.a = 1.0f;
                    }
                    renderer.material.color = temp;
                }
            }
            else {
                isInvuln = false;
                Color temp = renderer.material.color;
                temp.a = 1.0f;
                renderer.material.color = temp;
            }
        }
	}

    public bool IsInvuln() {
        return isInvuln;
    }

    public void SetInvuln() {
        isInvuln = true;
        invulvFlashTimer = Time.time;
        invulnTimer = Time.time;
        Color temp = renderer.material.color;
        temp.a = alpha;
        renderer.material.color = temp;
    }
}
