/*
 * Fades the child sprite's material alpha by fadeSpeed per second while moving along dir at
 * moveSpeed, then destroys the object once alpha is used up.
 */
using UnityEngine;

public class DustBall : MonoBehaviour {

    public Vector3 dir;
    private float moveSpeed = 5f;
    private GameObject sprite;
    private float fadeSpeed = 0.75f;
	// Use this for initialization
    void Start()
    {
        sprite = transform.GetChild(0).gameObject;

    }
	// Update is called once per frame
    void Update()
    {
        Color c = sprite.renderer.material.color;
        c.a -= Time.deltaTime * fadeSpeed;
        // Starting from alpha 1, this lasts about 1 / 0.75 ≈ 1.33 seconds before destruction.
        if (c.a > 0)
        {
            sprite.renderer.material.color = c;
            transform.position += dir * moveSpeed * Time.deltaTime;
        }
        else
        {
            Destroy(this.gameObject);
        }
    }
}
