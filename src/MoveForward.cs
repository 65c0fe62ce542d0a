using UnityEngine;

public class MoveForward : MonoBehaviour {

	public float fadeTime = 2.0f;
	public float speed = 1.0f;
	
	// Update is called once per frame
	private void Update () {

		if (fadeTime > 0)
		{
			fadeTime -= Time.deltaTime * speed;
			
			transform.Translate(transform.forward * 0.05f, Space.World);
			transform.position -= new Vector3(0,0.05f,0);
		}
		else
		{
			// Destroys the object together with its parent
			Destroy(transform.gameObject);
			Destroy(transform.parent.gameObject);
		}
	
	}
}
