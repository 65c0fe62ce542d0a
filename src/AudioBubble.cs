/*
 * Grows the object from scale 1 to 32 over about one second while its alpha fades in to 0.4 and
 * back out, then destroys it.
 */
using UnityEngine;

public class AudioBubble : MonoBehaviour {
	
	private float progress = 0;
	
	// Use this for initialization
	void Start () {
		gameObject.renderer.material.color = new Color(1,1,1,0);
	}
	
	// Update is called once per frame
	void Update () {
		if(progress < 1)
		{
			progress += Time.deltaTime;	
		}
		else if(progress != 1)
		{
			progress = 1;	
			
			Destroy(gameObject);
		}
		
		transform.localScale = Vector3.Lerp(new Vector3(1,1,1),new Vector3(32,32,32),progress);

		float alpha = 0;
		if(progress < 0.5f)
		{
			alpha = progress * 2;	
		}
		else
		{
			// At progress 0.75 the factor is 0.5, which gives a material alpha of 0.2.
			alpha = (1-progress) * 2;
		}

		gameObject.renderer.material.color = Color.Lerp(new Color(1,1,1,0),new Color(1,1,1,0.4f),alpha);
	}
}
