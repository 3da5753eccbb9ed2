/*
 * Moves the object along x from a signed input, letting each direction be blocked separately and
 * mirroring the sprite to face the way it moves.
 */
using UnityEngine;

public class Move : MonoBehaviour {
	public float moveSpeed = 80f;
	bool canMoveLeft;
	bool canMoveRight;

	// Use this for initialization
	void Start () {
		EnableMove();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void DoMove(float input)
	{
		bool move = true;
		if(input < 0 && !this.canMoveLeft)
			move = false;
		if(input > 0 && !this.canMoveRight)
			move = false;

		// Blocked input neither moves nor flips the sprite.
		if(move)
		{
			Vector3 scale = this.gameObject.transform.localScale;
			// Facing is stored as the sign of z scale: negative faces left, positive faces right.
			if(input < 0 && scale.z > 0)
				Utility.FlipSprite(this.gameObject, scale);
			else if(input > 0 && scale.z < 0)
				Utility.FlipSprite(this.gameObject, scale);
			// For example, input 1 at speed 80 over a 0.02 s frame moves 1.6 units.
			transform.position = new Vector3(transform.position.x + Time.deltaTime * this.moveSpeed * input, transform.position.y, transform.position.z);
		}
	}

	public void EnableMove()
	{
		canMoveLeft = true;
		canMoveRight = true;
	}

	public void DisableMoveLeft()
	{
		this.canMoveLeft = false;
	}

	public void DisableMoveRight()
	{
		this.canMoveRight = false;
	}
}
