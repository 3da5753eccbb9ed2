/*
 * Every 0.15 s spawns or recycles afterimage copies of the character, stored newest-first in
 * PlayerData.trailers. Until the list holds maxTrailers, a trailer prefab named after this object
 * is loaded and inserted at the front. After that the oldest copy is moved to the current position
 * and becomes the front entry. Each index i is tinted with colors[i] at alphas[i], so copies fade
 * from magenta at 0.7 to green at 0.4.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrailEffect : MonoBehaviour {

	float trailTimer;
	float trailTime = 0.15f;

	List<float> alphas;
	List<Color> colors;

	void Start () {
		trailTimer = Time.time;
		alphas = new List<float>();
		alphas.Add(0.7f);
		alphas.Add(0.6f);
		alphas.Add(0.5f);
		alphas.Add(0.4f);

		colors = new List<Color>();
		colors.Add(Color.magenta);
		colors.Add(Color.red);
		colors.Add(new Color(0.8f, 0.7f, 0f));
		colors.Add(Color.green);
	}

	void LateUpdate () {
		if(Time.time - trailTimer > trailTime)
		{
			trailTimer = Time.time;
			if(PlayerData.maxTrailers != this.GetComponent<PlayerData>().trailers.Count)
			{
				// Needs a '(' in the name, as in an instantiated "Name(Clone)", which yields
				// "Name".
				string charName = this.gameObject.name.Substring(0, this.gameObject.name.IndexOf('('));

				GameObject trail = Instantiate(Resources.Load("Prefabs/Characters/" + charName + "Trailer")) as GameObject;

				trail.transform.position = this.gameObject.transform.position + new Vector3(0, 0, 0.001f);
				trail.renderer.material = this.gameObject.renderer.material;
				this.GetComponent<PlayerData>().trailers.Insert(0, trail);

				for(int i = 0; i < this.GetComponent<PlayerData>().trailers.Count; i ++)
				{
					Color temp = colors[i];
					temp.a = alphas[i];
					this.GetComponent<PlayerData>().trailers[i].renderer.material.color = temp;
				}
			}
			else
			{

				// Keeps the oldest before the shift overwrites its slot: [A,B,C,D] becomes
				// [A,A,B,C], then D goes to index 0, giving [D,A,B,C].
				GameObject last = this.GetComponent<PlayerData>().trailers[PlayerData.maxTrailers - 1];
				for(int i = PlayerData.maxTrailers - 1; i >= 0; i--)
				{
					if(i == PlayerData.maxTrailers - 1)
					{

					}
					else
					{
						this.GetComponent<PlayerData>().trailers[i + 1] = this.GetComponent<PlayerData>().trailers[i];
					}
					// At i equal to the last index nothing moved, so that slot is recolored in
					// place.
					int j = (i == PlayerData.maxTrailers - 1) ? i : i + 1;
					Color temp = colors[j];
					temp.a = alphas[j];
					this.GetComponent<PlayerData>().trailers[j].renderer.material.color = temp;
				}

				last.transform.position = this.gameObject.transform.position + new Vector3(0, 0, 0.001f);
				this.GetComponent<PlayerData>().trailers[0] = last;
				Color temp1 = colors[0];
				temp1.a = alphas[0];
				this.GetComponent<PlayerData>().trailers[0].renderer.material.color = temp1;
			}
		}
	}

	public void DestroyTrailEffect()
	{
		int amount = this.GetComponent<PlayerData>().trailers.Count;
		// Destroys every trailer, clears the list so PlayerData keeps no dead references, then
		// removes this component so no new trailers spawn.
		for(int i = amount - 1; i >= 0; i--)
		{
			DestroyImmediate(this.GetComponent<PlayerData>().trailers[i]);
		}
		this.GetComponent<PlayerData>().trailers.Clear();
		Destroy(this);
	}
}
