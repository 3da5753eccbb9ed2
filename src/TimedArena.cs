/*
 * Runs a timed arena round. Start builds the HUD (a centred M:SS timer, plus a name, kill count,
 * jump counter and meter for each player) and resets the round clock. Once StartTimer has been
 * called, Update counts the clock down. When it reaches zero, Update freezes every player, picks
 * the one with the most kills and shows the victory text. It then gives that player the arena
 * menu, or the first player if an AI won. UpdateKillCount refreshes the kill texts built in
 * SpawnUI.
 */
using UnityEngine;
using System.Collections.Generic;

public class TimedArena : MonoBehaviour {

	Camera GUICam;

	List<GameObject> killsUI;
	TextMesh timerText;
	bool timerStarted;
	bool didVictory;
	void Start () {
		didVictory = false;
		killsUI = new List<GameObject>();
		GUICam = GameObject.Find("GUICam").GetComponent<Camera>();
		timerStarted = false;
		SpawnUI();
	}

	void SpawnUI()
	{
		float guiPadding = 0.25f;
		float height = GUICam.orthographicSize;
		float width = height * Screen.width / Screen.height;

		float startX, startY, killsY, tmpX, yPos;
		// The orthographic size is the half-height, so this is the screen's left edge plus 25% of
		// the half-width; the rows sit 15% and 7% of the half-height below the top.
		startX = GUICam.transform.position.x - width + width * guiPadding;
		tmpX = startX;
		startY = GUICam.transform.position.y + height - height * 0.15f;
		killsY = GUICam.transform.position.y + height - height * 0.07f;
		yPos = 0;
		int count = 0;
		GameObject stock = Resources.Load ("Prefabs/StockHave") as GameObject;

		Utility.CleanJumpUIs();
		Utility.CleanMeterUIs();
		Utility.ClearMeterNames();
		Globals.arenaTimeCur = Globals.arenaTime;

		GameObject timerObj = Utility.CreateTextObject(Resources.Load("Fonts/victory_font") as Font,
													 Resources.Load("Fonts/victory_mat") as Material);
		timerText = timerObj.GetComponent<TextMesh>();
		timerText.anchor = TextAnchor.MiddleCenter;
		timerText.transform.position = new Vector3(GUICam.transform.position.x, killsY, 10);
		
		int curTime = (int)(Globals.arenaTimeCur);
		// Minutes, a colon, then seconds padded to two digits: 125 s gives 2:05.
		timerText.text = "" + (curTime / 60) + ':' + ((curTime % 60 >= 10) ? "" : "0") + (curTime % 60);
		timerText.transform.localScale *= 5;
		foreach (GameObject g in Globals.players)
		{
			tmpX = startX;
			Debug.Log(Time.time + " Arena Time = " + Globals.arenaTimeCur);
			Vector3 pos = new Vector3(startX, startY, 10);
			Utility.SpawnNames(Globals.players[count], pos);
			GameObject killCount = Utility.CreateTextObject(Resources.Load("Fonts/victory_font") as Font,
													 Resources.Load("Fonts/victory_mat") as Material);
			Renderer rend2 = killCount.transform.renderer;
			yPos = startY - 30 - Globals.playerNames[count].renderer.bounds.size.y;

			Utility.SpawnJumpCountsUI(count, new Vector3(tmpX, yPos, 10));
			
			Vector3 meterPos = new Vector3(startX,
											yPos,
											10);

			Utility.SpawnMeter(count, meterPos);
			

			killCount.transform.position = new Vector3(startX, yPos, 10);
			killCount.transform.localScale *= 5;
			killCount.GetComponent<TextMesh>().text = "0";
			killsUI.Add(killCount);
			count = count + 1;
			// This reads as (two players and this is the second) or (third player onward), so the
			// right-hand players get flipped.
			if (Globals.players.Count == 2 && count == 2 || count > 2)
			{
				Utility.FlipSprite(g, g.transform.localScale);
			}
			// With two players, count is set to 3 only to place the second player's HUD in the
			// fourth column (0.25 + 3 × 0.4 = 1.45 half-widths from the left edge). It is then set
			// back to 1 so indexing stays right. With four players, the columns fall at 0.25,
			// 0.65, 1.05 and 1.45.
			if (Globals.players.Count == 2)
				count = 3;
			startX = GUICam.transform.position.x - width + width * (guiPadding + (count * 0.4f));
			if (Globals.players.Count == 2)
				count = 1;
		}
		
	}

	public void StartTimer()
	{
		timerStarted = true;
	}

	// Update is called once per frame
	void Update () {
		if (!timerStarted)
			return;
		Globals.arenaTimeCur -= Time.deltaTime;
		int curTime = (int)Globals.arenaTimeCur;
		if (curTime <= 0)
			curTime = 0;
		timerText.text = "" + (curTime / 60) + ':' + ((curTime % 60 >= 10) ? "" : "0") + (curTime % 60);
		
		if (Globals.arenaTimeCur <= 0 && !didVictory)
		{
			didVictory = true;
			GameObject winner = Globals.players[0];

			foreach (GameObject g in Globals.players)
			{
				g.GetComponent<Fall>().enabled = false;
				g.GetComponent<InputHandler>().isEnabled = false;
				// The strict comparison gives a tie to the earliest player in Globals.players.
				if (g.GetComponent<PlayerData>().kills > winner.GetComponent<PlayerData>().kills)
				{
					winner = g;
				}
			}

			// Slows the game rather than stopping it, and skips this if the scale was already
			// changed, for example to zero while paused.
			if (Time.timeScale == 1.0f)
				Time.timeScale = 0.0005f;

			if (GameObject.Find("VictoryText") == null)
			{
				GameObject vT = Utility.CreateTextObject(Resources.Load("Fonts/origami") as Font,
														 Resources.Load("Fonts/origami_mat_red") as Material);

				TextMesh tM = vT.GetComponent<TextMesh>();
				tM.text = "Player " + winner.GetComponent<InputHandler>().playerNumber + " Wins!";
				tM.anchor = TextAnchor.MiddleCenter;
				vT.transform.position = GUICam.transform.position + new Vector3(0, 300, 10);
				vT.transform.localScale = new Vector3(10,10,10);
			}

			if (Globals.isAI[winner.GetComponent<InputHandler>().playerNumber - 1])
			{
				winner.GetComponent<AI>().DeactivateAI();
				Globals.players[0].AddComponent<InputHandlerArenaMenu>();
			}
			else
			{
				winner.AddComponent<InputHandlerArenaMenu>();
			}
		}
	}

	public void UpdateKillCount(int playerNum, int kills)
	{
		Debug.Log("playerNum " + (playerNum + 1) + ' ' + "Kills = " + kills);
		// playerNum is zero-based and follows the order of Globals.players when SpawnUI ran.
		killsUI[playerNum].GetComponent<TextMesh>().text = "" + kills;
	}
}
