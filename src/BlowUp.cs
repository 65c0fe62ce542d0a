/*
 * When blowup is set, gives every rock a random orientation and a MoveForward component, then
 * clears the flag so this runs only once per set.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlowUp : MonoBehaviour {
	
	public List<GameObject> rockList;
	public bool blowup;

	
	// Update is called once per frame
	void Update () 
	{
		if (blowup)
		{
			blowup = false;
			for (int i = 0; i < rockList.Count; i++)
			{
				rockList[i].transform.rotation = Quaternion.Euler(Random.Range(0, 360), Random.Range(0, 90), Random.Range(0,360));
				rockList[i].AddComponent<MoveForward>();
			}
		}
	}
}
