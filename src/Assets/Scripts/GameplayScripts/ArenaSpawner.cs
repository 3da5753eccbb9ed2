using UnityEngine;
using System.Collections.Generic;

public class ArenaSpawner : MonoBehaviour {

    private bool spawnedArena;
    private List<string> bgMusicNames;
	// Use this for initialization
    void Start()
    {
        //initialize bg music names
        bgMusicNames = new List<string>();
        bgMusicNames.Add("Edward_Shallow_-_02_-_Fractal_Crook");
        bgMusicNames.Add("Edward_Shallow_-_05_-_Orka");
        bgMusicNames.Add("Edward_Shallow_-_03_-_You_Are_Lost");
        if (Globals.onlineEnabled)
        {
            GameObject.Find("Main Camera").AddComponent<InputWrapper>();
        }
    }
	// Update is called once per frame
	void Update () {
        //this is just for one time setup of the arena
        if(!spawnedArena)
        {
            spawnedArena = true;
            Globals.players.Clear();
            Globals.allPlayers.Clear();
            //set up characters for each player in the arena
            for (int i = 0; i < Globals.playerCount + Globals.aiCount; i++)
            {
                Debug.Log(Time.time + " Spawning character " + Globals.characters[i] + " for player " + (i + 1));
                GameObject player = Instantiate(Resources.Load("Prefabs/Characters/" + Globals.characters[i])) as GameObject;
                //set player number
                player.GetComponent<InputHandler>().playerNumber = i + 1;
                if (Globals.playerCount + Globals.aiCount == 2) //this is for a special level design for 2 players
                {
                    player.transform.position = Globals.resetPosition + new Vector3((i + i * 3) * 190f, 0f, 0f);
                }
                else
                {
                    player.transform.position = Globals.resetPosition + new Vector3(i * 200f, 0f, 0f);
                }
                Globals.players.Add(player);
                Globals.allPlayers.Add(player);
            }
            //use a slightly different arena based on the arena mode
            switch (Globals.ArenaMode)
            {
                case Globals.ArenaModeEnum.SURVIVAL:
                    SpawnSurvivalArena();
                    break;
                case Globals.ArenaModeEnum.TIMED:
                    SpawnTimedArena();
                    break;
            }

            Utility.InitArena();
            //freeze players up before it starts
            for (int i = 0; i < Globals.players.Count; i++)
            {
                if (Globals.isAI[i])
                    Globals.players[i].GetComponent<AI>().enabled = false;
                else
                    Globals.players[i].GetComponent<InputHandler>().isEnabled = false;
            }
            //start up bg music without using an unnecesary handle
            int bgMusicIdx = Random.Range(0, bgMusicNames.Count);
            GameObject to = new GameObject("audioObj");
            to.AddComponent<AudioListener>();
            AudioSource tt = to.AddComponent<AudioSource>();
            AudioClip clip = Resources.Load("Audio/" + bgMusicNames[bgMusicIdx]) as AudioClip;
            tt.loop = true;
            tt.clip = clip;
            Utility.PlayMusic(tt);
            //this cam plays the arena opening cam
            GameObject.Find("Main Camera").AddComponent<IntroCam>();
        }
	}
    //set up the survival arena where players need to be the last one alive
    void SpawnSurvivalArena()
    {
        foreach (GameObject go in Globals.players.ToArray())
        {
            go.AddComponent<SurvivalDeathHandler>();
        }
        GameObject.Find("GUICam").AddComponent<Survival>();
    }
    //set up timed arena where the player with the most lives when time runs out wins
    void SpawnTimedArena()
    {
        foreach (GameObject go in Globals.players.ToArray())
        {
            go.AddComponent<TimedDeathHandler>();
        }

        GameObject.Find("GUICam").AddComponent<TimedArena>();
    }
}
