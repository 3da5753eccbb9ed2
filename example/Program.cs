// Plays Unity's part for one local survival match between two AI players: registers the assets, loads the
// arena level by name, runs frames of 1/60 s until the game shows its winner, and prints the result.
using System;
using UnityEngine;

public static class Program
{
	const float FrameTime = 1f / 60f;
	const float TimeLimit = 600f;

	public static int Main(string[] args)
	{
		Host.Reset();
		Host.LogToStandardError = Array.IndexOf(args, "--log") >= 0;
		ArenaScene.Load(Globals.ArenaModeEnum.SURVIVAL, 3, true, true);

		GameObject victory = null;
		while (victory == null && Time.realtimeSinceStartup < TimeLimit)
		{
			Host.RunFrame(FrameTime);
			victory = GameObject.Find("VictoryText");
		}
		if (victory == null)
		{
			Console.WriteLine("No winner after " + TimeLimit + " s.");
			return 1;
		}

		Console.WriteLine(victory.GetComponent<TextMesh>().text + " (" + Application.loadedLevelName + ", after " + Time.realtimeSinceStartup.ToString("0.0") + " s)");
		foreach (GameObject player in Globals.allPlayers)
			Console.WriteLine("Player " + player.GetComponent<InputHandler>().playerNumber + " (" + player.GetComponent<PlayerData>().charName + "): "
				+ player.GetComponent<PlayerData>().lives + " lives left");
		return 0;
	}
}
