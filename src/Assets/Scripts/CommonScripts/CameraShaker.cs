using UnityEngine;

public class CameraShaker : MonoBehaviour {

    private int moveCount;
    private float moveDist = 3f; //how far the cam will move from origin location
    private int maxMoveCount = 2;
    private int moveDirX, moveDirY;
    private float shakeEffectSpeed = 0.2f;
    private Renderer shakeEffectRenderer;
	// Use this for initialization
	void Start () {
        moveCount = 0;
        moveDirX = -1;
        moveDirY = -1; 
        //create the background effect
        GameObject le = Instantiate(Resources.Load("Prefabs/ShakeEffect")) as GameObject;
        le.transform.position = GameObject.Find("GUICam").transform.position +
                                                        new Vector3(0f, 0f, 5f);
        shakeEffectRenderer = le.transform.GetChild(0).renderer;
	}
	
	// Update is called once per frame
    void Update()
    {
        moveCount++;
        //shake camera
        transform.position += new Vector3(moveDirX * moveDist, moveDirY * moveDist, 0f);
        moveDirX = -moveDirX;
        if (moveCount == maxMoveCount)
        {
            moveCount = 0;
            moveDirY = -moveDirY; 
        }
        //move the shake effect down. Gives the illusion of it moving up
        shakeEffectRenderer.material.mainTextureOffset = new Vector2(shakeEffectRenderer.material.mainTextureOffset.x,
            shakeEffectRenderer.material.mainTextureOffset.y + (shakeEffectSpeed) * Time.deltaTime);
    }
}
