using UnityEngine;
using System.Collections.Generic;
using System.Net.Sockets;

public class Globals : MonoBehaviour 
{
	//sound volume
	public static int musicVolume = (int)100f;
	public static int sfxVolume = (int)100f;
	
	public static string[] LevelNames = {"RuinedCity", "Space"};

	public static int maxLevels = 2;
	
	//public things  that don't allow user to change
	//player's output is then used to set variables below within the menu scripts
	public static ArenaModeEnum ArenaMode = ArenaModeEnum.SURVIVAL;
	public enum ArenaModeEnum
	{
		SURVIVAL = 0,
		TIMED = 1,
		LAST = 2,
	}

	public static DifficultyEnum difficulty = DifficultyEnum.DIFFICULTY_EASY;
	public enum DifficultyEnum
	{
		DIFFICULTY_EASY = 0,
		DIFFICULTY_HARD = 1,
	}

	public static int maxPlayers = 4;

	public static int maxCharacters = 7;

	public static int onlinePlayerNum;
	public static List<int> connectedPlayers = new List<int>();
	
	//static variables that may be read and changed by player (via UI or whatever)
	
	//stock count
	public static Vector3 resetPosition = new Vector3(-300f, 300f, 11.37721f);
	public static int maxStockCount = 5;
	public static int stockCount;
	
	//time, if chosen
	public static float arenaTime;
	public static float arenaTimeCur;
	
	//number of HUMAN players, and number of AI players
	public static int playerCount;
	public static int aiCount;

	//the winner
	public static GameObject winner;
	
	public static List<string> characters = new List<string>();
	public static List<bool> isAI = new List<bool>();
	public static List<GameObject> players = new List<GameObject>();
	public static List<GameObject> allPlayers = new List<GameObject>();
	public static List<GameObject> jumpUIs = new List<GameObject>();
	public static List<GameObject> meterUIs = new List<GameObject>();
	public static List<GameObject> meterBGUIs = new List<GameObject>();
	public static List<GameObject> meterBGBGUIs = new List<GameObject>();
	public static List<GameObject> playerNames = new List<GameObject>();

	public static int selectedLevel;

	public static AudioSource lastSpikeAudio;
	
	//character controller inputs:
	public static string jumpAxisRaw = "Jump";
	public static string moveAxisRaw = "Horizontal";
	public static string vertMoveAxisRaw = "Vertical";
	public static string pauseAxisRaw = "Pause";
	public static string backAxisRaw = "Back";
	
	// random multiplayer stuff
	public static Socket sock;
	public static bool runThread;
	public static bool onlineEnabled = false;
	public static string serverAddress = "192.168.1.11";
	public static int serverPort = 15555;

	public enum multPlayerModeTypeEnum
	{
		quickplay = 1,
	}
	
	public static string p1JumpAxis = "Jump1";
	public static string p1MoveAxis = "Horizontal1";
	public static string p1VertMoveAxis = "Vertical1";
	public static string p1PauseAxis = "Pause1";
	public static string p1BackAxis = "Back1";
	
	public static string p2JumpAxis = "Jump2";
	public static string p2MoveAxis = "Horizontal2";
	public static string p2VertMoveAxis = "Vertical2";
	public static string p2PauseAxis = "Pause2";
	public static string p2BackAxis = "Back2";
	
	public static string p3JumpAxis = "Jump3";
	public static string p3MoveAxis = "Horizontal3";
	public static string p3VertMoveAxis = "Vertical3";
	public static string p3PauseAxis = "Pause3";
	public static string p3BackAxis = "Back3";
	
	public static string p4JumpAxis = "Jump4";
	public static string p4MoveAxis = "Horizontal4";
	public static string p4VertMoveAxis = "Vertical4";
	public static string p4PauseAxis = "Pause4";
	public static string p4BackAxis = "Back4";
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
