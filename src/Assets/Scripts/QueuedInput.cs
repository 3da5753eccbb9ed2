/*
 * Plain data record describing one input event for later handling.
 */
using UnityEngine;

public class QueuedInput : object{
	public string AxisRaw;
	public float Value;
	public int Player;
	public int FrameOffest;
	public bool StubStay;
	public bool StubLocal;
}
