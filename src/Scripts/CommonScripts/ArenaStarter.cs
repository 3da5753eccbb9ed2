using UnityEngine;
using System.Collections.Generic;

public class ArenaStarter : MonoBehaviour {

    private List<string> texts;
    private float textTimer;
    private float textTime = 1f;
    private Vector3 startScale;
    private float decRate = 2.2f;
    private int curTextIdx;
    private Vector3 destScale;
	// Use this for initialization
    void Start()
    {
        texts = new List<string>();
        texts.Add("Ready");
        texts.Add("Set");
        texts.Add("Stomp!");
        textTimer = Time.time;
        curTextIdx = 0;
        GetComponent<TextMesh>().text = texts[curTextIdx];
        destScale = transform.localScale * 5f;
        startScale = transform.localScale * 45f;
        transform.localScale = startScale;
    }
	// Update is called once per frame
    void Update()
    {
        if (curTextIdx < texts.Count)
        {
            if (Time.time - textTimer < textTime) //scale over time
            {
                transform.localScale = Vector3.Lerp(transform.localScale, destScale, decRate * Time.deltaTime);
            }
            else //if time is done we have already lowerer the scale so set it to lower size, reset time and change idx to next text unless end
            {
                //zoom then next text
                textTimer = Time.time;
                if (curTextIdx < texts.Count - 1)
                {
                    curTextIdx++;
                    GetComponent<TextMesh>().text = texts[curTextIdx];
                    transform.localScale = startScale;
                }
                else
                {
                    curTextIdx++;
                }
            }
        }
        else //start the arena
        {
            GameObject.Find("Arena").transform.GetChild(0).gameObject.GetComponent<DissolveFloor>().StartDissoolveFloor();
            for (int i = 0; i < Globals.players.Count; i++)
            {
                if (Globals.isAI[i])
                    Globals.players[i].GetComponent<AI>().enabled = true;
                else
                    Globals.players[i].GetComponent<InputHandler>().isEnabled = true;
            }
            GameObject cam = GameObject.Find("Main Camera");
            cam.AddComponent<HitEffect>();
            cam.AddComponent<Pauser>();
            cam.AddComponent<PauseInputManager>();
            cam.AddComponent<FinisherController>();
            //for the timed arena
            TimedArena g = GameObject.Find("GUICam").GetComponent<TimedArena>();
            if(g != null)
            {
                g.StartTimer();
            }
            Destroy(gameObject);
        }
	}
}
