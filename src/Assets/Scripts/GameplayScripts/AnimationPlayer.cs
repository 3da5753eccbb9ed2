/*
 * Plays the SpriteAnimation on this object whose animName matches the request, first stopping the
 * one this component played last.
 */
using UnityEngine;

public class AnimationPlayer : MonoBehaviour {

    private SpriteAnimation lastAnim;
	// Use this for initialization
	void Start () {
        lastAnim = null;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public SpriteAnimation Play(string animName)
    {
        Debug.Log(Time.time + "  " + name + " anim name " + animName);
        SpriteAnimation[] anims = gameObject.GetComponents<SpriteAnimation>();
        foreach (SpriteAnimation anim in anims)
        {
            // Start is called on each animation scanned, up to and including the match, before its
            // name is compared.
            anim.Start();
            if (anim.animName.Equals(animName))
            {
                if (lastAnim != null)
                {
                    lastAnim.Stop();
                }
                anim.Play();
                lastAnim = anim;
                return anim;
            }
        }
        // No name matched, so lastAnim is left untouched and still playing.
        return null;
    }
}
