using UnityEngine;

public class DissolveFloor : MonoBehaviour {

    private float dissolveTime = 1.5f;
    private float dissolveTimer;
    private float dissolveRate = .35f;
    private float diss;
    private bool dissolving;
	// Use this for initialization
    void Start()
    {
        dissolving = false;
        dissolveTimer = Time.time;
        renderer.material.SetFloat("_SliceAmount", 0);
        diss = renderer.material.GetFloat("_SliceAmount");
    }
	// Update is called once per frame
    void Update()
    {
        if (dissolving)
        {
            if (Time.time - dissolveTimer < dissolveTime)
            {
                diss = renderer.material.GetFloat("_SliceAmount");
                //update the dissolve amount
                renderer.material.SetFloat("_SliceAmount", diss + Time.deltaTime * dissolveRate);
            }
            else if (diss != 1f)
            {
                diss = 1f;
                renderer.material.SetFloat("_SliceAmount", diss);
                //put the dissolved floor far below the world
                transform.position -= new Vector3(0, 5000, 0);
            }
        }
    }
    //starts dissolving the floor
    public void StartDissoolveFloor()
    {
        dissolving = true;
        dissolveTimer = Time.time;
    }
}
