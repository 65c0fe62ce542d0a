/*
 * A coroutine started in Start runs forever, setting the light to a random intensity in range and
 * then waiting a random delay between the speed bounds.
 */
using UnityEngine;
using System.Collections;

public class QT_LightFlicker : MonoBehaviour {
	public float minFlickerSpeed = 0.01f;
	public float maxFlickerSpeed = 0.1f;
	public float minLightIntensity = 0.7f;
	public float maxLightIntensity = 1.0f;
	
	void Start () 
	{
		StartCoroutine(Flicker());
	}
	IEnumerator Flicker()
	{
		while(true)
		{
			light.intensity = Random.Range(minLightIntensity, maxLightIntensity);
			yield return new WaitForSeconds(Random.Range(minFlickerSpeed, maxFlickerSpeed));
		}
	}
}
