/*
 * Plays a random clip from one of three arrays when joystick button 3, 0 or 1 is released; each
 * play replaces the current clip on the one shared AudioSource.
 */
using UnityEngine;

public class Communicate : MonoBehaviour {
	
	public AudioClip[] Ysound;
	public AudioClip[] Xsound;
	public AudioClip[] Asound;
	
	public AudioSource Source;
	
	// Update is called once per frame
	void Update () 
	{
		if (Input.GetKeyUp(KeyCode.JoystickButton3))
		{
			// Integer Random.Range excludes the upper bound, so the index stays in range; an empty
			// array has no valid index.
			Source.clip = Ysound[Random.Range(0, Ysound.Length)];
			Source.Play();
		}
		if (Input.GetKeyUp(KeyCode.JoystickButton0))
		{
			Source.clip = Xsound[Random.Range(0, Xsound.Length)];
			Source.Play();
		}
		if (Input.GetKeyUp(KeyCode.JoystickButton1))
		{
			Source.clip = Asound[Random.Range(0, Asound.Length)];
			Source.Play();
		}
	}
}
