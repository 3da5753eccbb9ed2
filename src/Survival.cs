/*
 * Builds the survival-mode HUD and watches for a spike that ends the match. Start finds the GUI
 * camera and, for each entry in Globals.players, lays out a name, a row of stock icons, a
 * jump-count display and a meter. stocks keeps those icons per player in the same order. Update
 * makes the spiker the winner when the spiked player is on their last life and every other player
 * is out, and slows time almost to a stop. UpdateStockIcons, called by the death handler, swaps
 * one icon for a spent one.
 */
using UnityEngine;
using System.Collections.Generic;

public class Survival : MonoBehaviour {

	/// <summary>
	/// The outer index is the player's position in Globals.players at spawn time; the inner index
	/// is a stock slot, counted left to right.
	/// </summary>
	public List<List<GameObject> > stocks;
	Camera GUICam;

	bool didVictory;
	void Start () {
		didVictory = false;
		stocks = new List<List<GameObject>>();
		GUICam = GameObject.Find("GUICam").GetComponent<Camera>();
		SpawnStocks();
	}

	void SpawnStocks()
	{
		float guiPadding = 0.25f;
		float height = GUICam.orthographicSize;
		// Half-extents of the orthographic view in world units; width follows the screen's aspect
		// ratio.
		float width = height * Screen.width / Screen.height;

		float startX, startY;
		float yPos, usernameX;

		startX = GUICam.transform.position.x - width + width * guiPadding;
		usernameX = startX;
		startY = GUICam.transform.position.y + height - height * 0.07f;
		yPos = 0;
		int count = 0;
		GameObject stock = Resources.Load ("Prefabs/StockHave") as GameObject;

		Utility.CleanJumpUIs();
		Utility.CleanMeterUIs();
		Utility.ClearMeterNames();
		foreach (GameObject g in Globals.players)
		{
			usernameX = startX;
			Vector3 pos = new Vector3(startX, startY - 20, 10);

			Utility.SpawnNames(Globals.players[count], pos);

			stocks.Add(new List<GameObject>());
			Debug.Log(Time.time + " Stock count = " + Globals.stockCount);
			for (int i = 0; i < Globals.stockCount; i++)
			{
				GameObject tmpStock = Instantiate(stock) as GameObject;
				Renderer rend = tmpStock.transform.GetChild(0).renderer;
				// Puts the icon row below the name label, so playerNames must already hold this
				// player's label from SpawnNames.
				yPos = startY - 20 - Globals.playerNames[count].renderer.bounds.size.y - rend.bounds.size.y;
				
				tmpStock.transform.position = new Vector3(startX, yPos, 10);
				// Each icon moves startX on by its own width, so the icons sit edge to edge.
				startX += rend.bounds.size.x;

				stocks[count].Add(tmpStock);
			}
			Utility.SpawnJumpCountsUI(count, new Vector3(usernameX, yPos, 10));

			// Moves the meter a quarter icon left and half an icon up from the start of the row;
			// reading stocks[count][0] needs stockCount to be at least one.
			Vector3 meterPos = new Vector3(usernameX - stocks[count][0].transform.GetChild(0).renderer.bounds.size.x/4.0f, 
										   yPos + stocks[count][0].transform.GetChild(0).renderer.bounds.size.y / 2.0f,
										   10);

			Utility.SpawnMeter(count, meterPos);
			count = count + 1;
			// The sprite is flipped for the second of two players, or for the third and later
			// players when there are more.
			if (Globals.players.Count == 2 && count == 2 || count > 2)
			{
				Utility.FlipSprite(g, g.transform.localScale);
			}
			// With two players, count is set to 3 for the column position and then back to 1, so
			// the second player's HUD goes to the far right: startX = camX - width + width * (0.25
			// + 1.2) = camX + 0.45 * width.
			if (Globals.players.Count == 2)
				count = 3;
			startX = GUICam.transform.position.x - width + width * (guiPadding + (count * 0.4f));
			if (Globals.players.Count == 2)
				count = 1;
				
		}
	}

	// Update is called once per frame
	void Update () {
	
		foreach (GameObject g in Globals.players)
		{
			Spike spikeScript = g.GetComponent<Spike>();
			if( spikeScript != null )
			{
				GameObject spiker = spikeScript.GetSpiker();
				if(spiker != null)
				{
					bool victor = true;
					foreach (GameObject cur in Globals.players)
					{
						if (cur.GetInstanceID() != spiker.GetInstanceID() && 
							cur.GetInstanceID() != g.GetInstanceID() &&
							cur.GetComponent<PlayerData>().lives > 0)
							victor = false;
					}

					// The timeScale check keeps this from firing again while time is already
					// slowed, and didVictory limits it to once per scene.
					if (victor && g.GetComponent<PlayerData>().lives == 1 && Time.timeScale == 1.0f && !didVictory)
					{
						didVictory = true;
						Time.timeScale = 0.0005f;
						spiker.gameObject.GetComponent<Fall>().enabled = false;
						spiker.gameObject.GetComponent<InputHandler>().isEnabled = false;
						// The death handler can create the same text, so it is made only if no
						// object with that name exists yet.
						if (GameObject.Find("VictoryText") == null)
						{
							GameObject vT = Utility.CreateTextObject(Resources.Load("Fonts/origami") as Font,
																	 Resources.Load("Fonts/origami_mat_red") as Material);
							vT.name = "VictoryText";

							TextMesh tM = vT.GetComponent<TextMesh>();
							tM.text = "Player " + spiker.GetComponent<InputHandler>().playerNumber + " Wins!";
							tM.anchor = TextAnchor.MiddleCenter;
							vT.transform.position = GUICam.transform.position + new Vector3(0, 300, 10);
							vT.transform.localScale = new Vector3(10,10,10);
						}
					}
				}
			}

		}
	}

	/// <summary>
	/// lives is the slot to replace, not the count left: the death handler passes lives minus one
	/// before it decrements, so a player at 3 lives loses slot 2, the rightmost icon. Negative
	/// values are ignored.
	/// </summary>
	public void UpdateStockIcons(int playerNum, int lives)
	{
		if (lives >= 0)
		{
			Debug.Log("playerNum " + (playerNum + 1) + ' ' + "Lives = " + lives);
			Vector3 pos = stocks[playerNum][lives].transform.position;
			GameObject toReplace = Instantiate(Resources.Load("Prefabs/StockGone") as GameObject) as GameObject;
			toReplace.transform.position = pos;
			GameObject stockToDelete = stocks[playerNum][lives];
			stocks[playerNum][lives] = toReplace;
			DestroyImmediate(stockToDelete);
		}
	}
}
