/*
 * Keeps static per-character selection counts that line up by index with a list of character
 * names. Starting two seconds after Start, every LateUpdate gives each character whose count is 1
 * a red silhouette copy of its background, and removes that copy once the count is 0. Any other
 * count leaves the copy as it is.
 */
using UnityEngine;
using System.Collections.Generic;

public class HighlighSelected : MonoBehaviour
{
	public static List<string> selectedChar;
	public static List<int> selectedCharCount;
	
	float highlightTimer;
	float highlightTime = 2.0f;
	float highlightSize = 1.03f;
	
	void Start ()
	{
		selectedCharCount = new List<int>();
		// The loop indexes counts by selectedChar.Count, so maxCharacters must be at least the
		// seven names added below.
		for (int i = 0; i < Globals.maxCharacters; ++i)
		{
			selectedCharCount.Add(0);
		}
	
		selectedChar = new List<string>();
		
		selectedChar.Add("Boxer");
		selectedChar.Add("Hencher");
		selectedChar.Add("Viking");
		selectedChar.Add("Milk");	
		selectedChar.Add("Troll");
		selectedChar.Add("Chronik");
		selectedChar.Add("Fister");
	
		highlightTimer = Time.time;
	}
	
	void LateUpdate () 
	{
		if (Time.time - highlightTimer < highlightTime)
		{
			return;
		}
		
		for (int i = 0; i < selectedChar.Count; ++i)
		{
			if (selectedCharCount[i] == 1)
			{
				GameObject go = GameObject.Find("CharacterBG" + selectedChar[i] + "HL");
				// The copy already exists, so each character keeps only one.
				if (go != null)
				{
					continue;	
				}
				
				GameObject go2 = GameObject.Find("CharacterBG" + selectedChar[i]);
				GameObject go3 = Instantiate(go2) as GameObject;
				(go3.GetComponent<PositionCharacterBGs>()).enabled = false;
				// Later frames find the copy by this "HL" suffix.
				go3.name = "CharacterBG" + selectedChar[i] + "HL";
				// The copy is 3% larger, so its outline shows around the original.
				go3.transform.localScale *= highlightSize;
				// The copy is moved 0.001 along z so it does not share the original's depth.
				go3.transform.position += new Vector3(0, 0, 0.001f);
				((go3.transform.GetChild(0)).renderer.material.shader) = Shader.Find("Resources/Shaders/Silhouette");
				(go3.transform.GetChild(0)).renderer.material.SetColor("_Color", Color.red);
			}
			else if (selectedCharCount[i] == 0)
			{
				GameObject go = GameObject.Find("CharacterBG" + selectedChar[i] + "HL");
				if (go != null)
				{
					Destroy(go);
				}
			}
		}
	}
}
