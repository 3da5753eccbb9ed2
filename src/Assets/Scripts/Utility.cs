/*
 * Static helpers shared across scenes. They set up the arena and AI players, build text meshes and
 * billboards, and create and tear down per-player meter, name and jump-count UI objects kept in
 * Globals lists. They also load levels through a LevelLoader object, scale audio volume from the
 * global settings, and mirror sprites by the sign of their z scale.
 */
using UnityEngine;

public class Utility : MonoBehaviour {

	static float jumpTextZOffset = -0.5f;

	/// <summary>
	/// Indexed by the remaining jump count, so valid values run from 0 to 5.
	/// </summary>
	static Color[] jumpUIColor = new Color[] {Color.red, Color.red, new Color(1f, 0.7f, 0f), Color.yellow, Color.green, Color.green}; 
	
	public static void InitArena()
	{
		GameObject cam = GameObject.Find("Main Camera");
		cam.AddComponent<CameraMover>();
		cam.AddComponent<Crumbler>();

		for(int i = 0; i < Globals.players.Count; i++)
		{
			if(Globals.isAI[i])
			{
				Debug.Log(Time.time + " Adding AI to player " + (i + 1));
				// AI players also get a box collider that is 10% wider in x.
				Globals.players[i].AddComponent<AI>().ActivateAI();
				BoxCollider coll = Globals.players[i].GetComponent<BoxCollider>();
				coll.size = new Vector3(coll.size.x * 1.1f, coll.size.y, coll.size.z);
			}
		}
		// Resets the time scale in case an earlier scene changed it.
		Time.timeScale = 1f;
	}

	public static GameObject CreateTextObject(Font font, Material mat)
	{
		GameObject go = new GameObject();
		
		go.layer = LayerMask.NameToLayer("GUI");
		TextMesh tm = go.AddComponent<TextMesh>();
		MeshRenderer mr = go.AddComponent<MeshRenderer>();
		mr.material = mat;
		tm.font = font;

		Shader newShader = Shader.Find("Resources/Shaders/zTextShader");
		// The origami font uses the textured shader, and every other font uses zTextShader.
		if(font.name.Equals("origami"))
		{
			newShader = Shader.Find("Resources/Shaders/Textured Text Shader");
		}
		tm.renderer.material.shader = newShader;
		tm.renderer.material.SetTexture("_MainTex", mat.mainTexture);
		go.transform.localScale = new Vector3(1, 1, 1);

		return go;
	}

	public static GameObject CreateBillboard()
	{
		GameObject plane = Resources.Load("Meshes/plane") as GameObject;
		GameObject go = Instantiate(plane, Vector3.zero, Quaternion.Euler(-90, 0, 0)) as GameObject;
		go.transform.localScale = new Vector3(1, 1, 1);
		return go;
	}

	/// <summary>
	/// Searches depth-first, checking t itself before its children in order, and returns the first
	/// name match or null.
	/// </summary>
	public static Transform GetChildTransform(Transform t, string tname)
	{
		Transform retVal = null;

		if(t == null)
			return retVal;

		if(t.gameObject.name.Equals(tname))
			return t;

		int count = t.childCount;
		for(int i = 0; i < count; i++)
		{
			retVal = GetChildTransform(t.GetChild(i), tname);
			if(retVal != null)
				return retVal;
		}

		return retVal;
	}

	public static void CleanJumpUIs()
	{
		// Destroys from the end of the list, then empties it so no destroyed references remain.
		for(int i = Globals.jumpUIs.Count - 1; i >= 0; i--)
		{
			DestroyImmediate(Globals.jumpUIs[i]);
		}
		Globals.jumpUIs.Clear();
	}

	public static void SpawnJumpCountsUI(int idx, Vector3 pos)
	{
		if(Globals.difficulty == Globals.DifficultyEnum.DIFFICULTY_HARD)
			return;

		// The new entry is then read back at idx, so idx must equal the list's count before this
		// call.
		Globals.jumpUIs.Add(
			CreateTextObject(Resources.Load("Fonts/origami") as Font, Resources.Load("Fonts/origami_mat") as Material));
		Globals.jumpUIs[idx].layer = LayerMask.NameToLayer("Player");
		// Every jump counter starts at 5.
		Globals.jumpUIs[idx].GetComponent<TextMesh>().text = 5 + "";
		Globals.jumpUIs[idx].GetComponent<TextMesh>().anchor = TextAnchor.MiddleCenter;
		Globals.jumpUIs[idx].transform.localScale *= 5.6f;

		// Reparent to player
		Globals.jumpUIs[idx].transform.parent = Globals.players[idx].transform;
		Globals.jumpUIs[idx].transform.localPosition = new Vector3(-0.3f, 0, jumpTextZOffset);
	}

	public static void CleanMeterUIs()
	{
		// All three meter lists are indexed by the count of meterUIs, so they must stay the same
		// length.
		for(int i = Globals.meterUIs.Count - 1; i >= 0; i--)
		{
			DestroyImmediate(Globals.meterUIs[i]);
			DestroyImmediate(Globals.meterBGUIs[i]);
			DestroyImmediate(Globals.meterBGBGUIs[i]);
		}
		Globals.meterUIs.Clear();
		Globals.meterBGUIs.Clear();
		Globals.meterBGBGUIs.Clear();
	}

	public static void ClearMeterNames()
	{
		for(int i = Globals.playerNames.Count - 1; i >= 0; i--)
		{
			GameObject.Destroy(Globals.playerNames[i]);
		}
		Globals.playerNames.Clear();
	}

	public static void SpawnNames(GameObject player, Vector3 meterPos)
	{
		GameObject nameObj = CreateTextObject(Resources.Load("Fonts/origami") as Font, 
			Resources.Load("Fonts/origami_mat") as Material);
		Globals.playerNames.Add(nameObj);
		TextMesh tm = nameObj.GetComponent<TextMesh>();
		tm.anchor = TextAnchor.UpperLeft; 
		tm.text = player.GetComponent<PlayerData>().charName;
		nameObj.transform.localScale *= 5f;
		nameObj.transform.position = meterPos;
		nameObj.renderer.material.color = Color.white;
	}

	public static void SpawnMeter(int idx, Vector3 pos)
	{
		GameObject meterBGRef = Resources.Load("prefabs/meterBG") as GameObject;
		GameObject meterBG = Instantiate(meterBGRef) as GameObject;
		GameObject meterBG2 = Instantiate(meterBGRef) as GameObject;
		// The background is placed one renderer-height above pos.
		meterBG.transform.position = pos + new Vector3(0, meterBG.renderer.bounds.size.y, 0);
		meterBG2.transform.position = meterBG.transform.position + new Vector3(-5, 0, 0.01f);
		// The black copy sits 5 units to the left, slightly behind, 3% wider in x and 30% larger
		// in z.
		meterBG2.transform.localScale = new Vector3(meterBG2.transform.localScale.x * 1.03f, meterBG2.transform.localScale.y, meterBG2.transform.localScale.z * 1.3f);
		meterBG2.renderer.material.color = Color.black;

		GameObject meterRef = Resources.Load("prefabs/meter") as GameObject;
		GameObject meter = Instantiate(meterRef) as GameObject;
		meter.transform.position = meterBG.transform.position + new Vector3(0, 0, -0.1f);
		Vector3 scale = meter.transform.localScale;
		// The full width is read from the prefab before the bar is collapsed to zero, so every
		// meter starts empty.
		Meter.fullMeterX = scale.x;
		meter.transform.localScale = new Vector3(0, scale.y, scale.z);
		meter.renderer.material.color = Color.yellow;

		Globals.meterUIs.Add(meter);
		Globals.meterBGUIs.Add(meterBG);
		Globals.meterBGBGUIs.Add(meterBG2);
	}

	public static void LoadLevel(int levelId, AudioSource audioSrc)
	{
		GameObject go = new GameObject("LevelLoader");
		go.AddComponent<LevelLoader>().Initialize(audioSrc, levelId);
	}

	public static void LoadLevel(string levelId, AudioSource audioSrc)
	{
		GameObject go = new GameObject("LevelLoader");
		go.AddComponent<LevelLoader>().Initialize(audioSrc, levelId);
	}


	public static void UpdateJumpUI(GameObject ui, int val)
	{
		ui.GetComponent<TextMesh>().text = val + "";
		ui.GetComponent<TextMesh>().renderer.material.color = jumpUIColor[val];
	}

	public static float GetMenuHorizontalAxis(string axis, ref bool stubbed)
	{
		float ret = InputWrapper.GetAxis(axis, ref stubbed);
		// Dead zone: values with magnitude under 0.35 count as no input.
		if(Mathf.Abs(ret) < 0.35f)
		{
			ret = 0f;
		}
		return ret;
	}

	public static void PlaySFX(AudioSource sound, float mod = 1.0f)
	{
		// For example, sfxVolume 100 with mod 1 gives a volume of 0.3.
		sound.volume = Globals.sfxVolume / 100.0f * 0.3f * mod;
		sound.Play();
	}

	public static void PlayMusic(AudioSource sound)
	{
		// For example, musicVolume 100 gives a volume of 0.1.
		sound.volume = Globals.musicVolume / 100.0f * 0.1f;
		sound.Play();
	}

	public static void FlipSprite(GameObject go, Vector3 scale)
	{
		go.transform.localScale = new Vector3(scale.x, scale.y, -scale.z);
	}

	public static void CheckJumpTextDir(GameObject go, Vector3 scale)
	{
		// Correct orientation
		Vector3 textscale = go.transform.GetChild(0).transform.localScale;
		// Mirrors the child text so it stays readable after the parent flips. Each flip also moves
		// it 1 unit in z, forward or back, with jumpTextZOffset set to -0.5.
		if(scale.z < 0 && textscale.x > 0)
		{
			go.transform.GetChild(0).transform.localScale = new Vector3(-textscale.x, textscale.y, textscale.z);
			go.transform.GetChild(0).transform.localPosition += new Vector3(0, 0, jumpTextZOffset * -2);
		}
		if(scale.z > 0 && textscale.x < 0)
		{
			go.transform.GetChild(0).transform.localScale = new Vector3(-textscale.x, textscale.y, textscale.z);
			go.transform.GetChild(0).transform.localPosition += new Vector3(0, 0, jumpTextZOffset * 2);
		}
	}
}
