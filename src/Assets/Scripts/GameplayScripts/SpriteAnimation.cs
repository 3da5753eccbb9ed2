using UnityEngine;
using System.Collections.Generic;

public class SpriteAnimation : MonoBehaviour {
    public List<Vector3> colCenters;
    public List<Vector3> colSizes;
    public List<Vector3> scales;
    public List<Texture> frames;
    public List<float> frameTimes;
    public string animName;
    public bool loop;
    private float elapsedTime;
    private int curIdx;
    private bool animActive;
    private Vector3 startScale;
    private Vector3 startColSize;
    private Vector3 startColCenter;
    private bool started;
    /// <summary>
    /// The started guard lets Start be called by hand before Play, and later calls don't overwrite
    /// the captured starting scale and collider.
    /// </summary>
    public void Start()
    {
        if (!started)
        {
            started = true;
            curIdx = 0;
            elapsedTime = 0f;
            animActive = false;
            startScale = transform.localScale;
            Debug.Log(Time.time + " Name = " + name);
            BoxCollider col = gameObject.GetComponent<BoxCollider>();
            if (col != null)
            {
                // Extents are half sizes. colSizes holds full sizes, which is why they are halved
                // when applied.
                startColSize = col.extents;
                startColCenter = col.center;
            }
        }
        
    }
	// Update is called once per frame
    void Update()
    {
        if (started)
        {
            if (animActive)
            {
                elapsedTime += Time.deltaTime;
                // frameTimes is indexed like frames and needs at least as many entries. Leftover
                // time is dropped, since elapsedTime goes back to zero.
                if (elapsedTime >= frameTimes[curIdx])
                {
                    curIdx++;
                    if (curIdx < frames.Count)
                    {
                        UpdateTexture();
                    }
                    else if (loop)
                    {
                        curIdx = 0;
                        UpdateTexture();
                    }
                    else
                    {
                        // A non-looping animation keeps showing its last frame, with curIdx left
                        // at frames.Count.
                        animActive = false;
                    }
                    elapsedTime = 0f;
                }
            }
        }
	}

    private void UpdateColliderCenter()
    {
        // When a list is shorter than frames, later frames keep whatever value was last set.
        if(colCenters != null && colCenters.Count > curIdx) //we dont have to expand collider size
        {
            bool turnOffCol = false;
            BoxCollider col = gameObject.GetComponent<BoxCollider>();
            // An all-zero size marks a frame that reverts to the starting collider, so its center
            // reverts too.
            if (colSizes != null && colSizes.Count > curIdx && colSizes[curIdx].x == 0 && colSizes[curIdx].y == 0 && colSizes[curIdx].z == 0) //This is an attack frame so it turns off in code not in editor
            {
                turnOffCol = true;
            }
            if (!turnOffCol)
            {
                col.center = colCenters[curIdx];
            }
            else //attack frame
            {
                col.center = startColCenter;
            }
        }
    }

    private void UpdateColliderSize()
    {
        if(colSizes != null && colSizes.Count > curIdx) //we dont have to expand collider size
        {
            bool turnOffCol = false;
            BoxCollider col = gameObject.GetComponent<BoxCollider>();
            if (colSizes[curIdx].x == 0 && colSizes[curIdx].y == 0 && colSizes[curIdx].z == 0) //This is an attack frame so it turns off in code not in editor
            {
                turnOffCol = true;
            }
            if (!turnOffCol)
            {
                col.extents = new Vector3(colSizes[curIdx].x / 2f, colSizes[curIdx].y / 2f, colSizes[curIdx].z / 2f);
            }
            else //attack frame
            {
                col.extents = startColSize;
            }
        }
    }

    private void UpdateScale()
    {
        if(scales != null && scales.Count > curIdx) //we dont have to scale
        {
            bool doScale = false;
            // An all-zero scale entry restores the starting scale instead of shrinking the object
            // to nothing.
            if(scales[curIdx].x == 0 && scales[curIdx].y == 0 && scales[curIdx].z == 0)
            {
                doScale = true;
            }
            if(!doScale)
                gameObject.transform.localScale = scales[curIdx];
            else
                gameObject.transform.localScale = startScale;
        }
    }
    //change texture of the animation
    public void UpdateTexture()
    {
        renderer.material.mainTexture = frames[curIdx];
        UpdateScale();
        UpdateColliderSize();
        UpdateColliderCenter();
    }
    //plays the animation by setting it active and configuring some settings
    public void Play()
    {
        animActive = true;
        curIdx = 0;
        elapsedTime = 0f;
        // Before Start has run, frame 0 is not applied, and Update doesn't advance frames either.
        if (started)
        {
            UpdateTexture();
        }
    }
    //Stops the animation by setting it inactive
    public void Stop()
    {
        Debug.Log(Time.time + " Stopped " + animName);
        animActive = false;
    }
    //Just checks whether the object is playing this animation
    public bool IsPlaying()
    {
        return animActive;
    }
}
