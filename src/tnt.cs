/*
 * Runs a fuse only while Interaction holds no object and detonate is set, flashing materials and
 * playing fizzle. At zero it flags every Blowup within strength, destroys objects and fizzle,
 * emits 50 bang particles once and removes itself after cleanup runs out.
 */
using UnityEngine;
using System.Collections.Generic;

public class TNT : MonoBehaviour {
	
	public Interaction interaction;
	
	public bool detonate = false;
	private bool toggle = false;
	private bool boom = false;
	
	public List<GameObject> objects;
	public List<Material> mats;
	
	public Material detonateMat;
	
	public ParticleSystem fizzle;
	public ParticleSystem bang;
	
	public BlowUp blowup;
	
	public float progress = 3.0f;
	
	private float cleanup = 2.0f;
	
	private float textureProgress = 0.5f;
	
	public float speed = 1.0f;
	
	public float strength;

	private bool blowupTrigger = true;
	// Use this for initialization
	void Start () {
		// The integer Range excludes its upper bound, so the fuse is 4, 5 or 6, consumed at speed
		// per second.
		progress = Random.Range(4, 7);
		interaction = GameObject.Find("Interaction").GetComponent<Interaction>();
	}
	
	// Update is called once per frame
	void Update () {
		if (interaction.HeldObject == null) {
			if (detonate) {
				if (fizzle != null) {
					if (!fizzle.isPlaying) {
						fizzle.Play();
					}
				}
				if (progress > 0f) {
					TextureSwap();				
					progress -= Time.deltaTime * speed;
				} else {
					// blowupTrigger limits flagging to the first frame after the fuse ends; the
					// Destroy calls and cleanup countdown repeat every frame after.
					for (int i = 0; i < interaction.Blowups.Count; i++) {
						if (interaction.Blowups[i].gameObject != null) {
							if(blowupTrigger){
								if (Vector3.Distance(transform.position, interaction.Blowups[i].transform.position) < strength) {
									interaction.Blowups[i].GetComponent<BlowUp>().blowup = true;
								} else {
									continue;
								}
							}
						}
					}
					blowupTrigger = false;
					foreach (GameObject g in objects) {
						Destroy(g);
					}
					Destroy(fizzle);
					
					if (!boom) {
						boom = true;
						bang.Emit(50);
					}
					
					if (cleanup > 0f) {					
						cleanup -= Time.deltaTime * speed;
					} else {
						Destroy(transform.gameObject);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Alternates every 0.5/speed seconds between detonateMat and the originals; mats must match
	/// objects by index and be at least as long.
	/// </summary>
	private void TextureSwap() {
		if (textureProgress > 0f) {
			textureProgress -= Time.deltaTime * speed;
		} else {
			toggle = !toggle;
			textureProgress = 0.5f;
			
			if (toggle) {
				foreach (GameObject g in objects) {
					g.renderer.material = detonateMat;
				}
			} else {
				for (int i = 0; i < objects.Count; i++) {
					objects[i].renderer.material = mats[i];
				}
			}
		}
	}
}
