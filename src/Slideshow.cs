/*
 * Cross-fades two GUITexture layers through the screenshots list, each image slowly shrinking from
 * 120% of screen size to full screen. Progress values grow by deltaTime/10, so each phase takes
 * about ten seconds. While a layer's progress is below 1 it fades in and runs the first half of
 * its zoom; after that, its fade-out and second half of the zoom follow the other layer's
 * progress. When a layer reaches 1, currentShot advances with wraparound, the other layer receives
 * that texture and restarts from 0. Start indexes screenshots[0] and [1], so the list needs at
 * least two entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class Slideshow : MonoBehaviour
{
	public GUITexture firstGuiTexture;
	public GUITexture secondGuiTexture;

	public List<Texture2D> screenshots = new List<Texture2D>();
	public Vector2 fromSize = new Vector2(2560,1440);
	public Vector2 toSize = new Vector2(1920,1080);
	
	private int currentShot = 0;

	private bool fade = false;
	private bool flip = false;
	
	private float fadeprogress = 0.0f;
	private float firstProgress = 0.0f;
	private float secondProgress = 0.0f;
	
	void Start()
	{
		firstGuiTexture.texture = screenshots[0];
		secondGuiTexture.texture = screenshots[1];
		
		// Starting the second layer as finished makes it fade out and finish zooming while the
		// first fades in over it.
		secondProgress = 1.0f;
		firstProgress = 0.0f;
	}
	
	void Update()
	{
		// Recomputed every frame, so inspector values are overwritten and the zoom follows
		// resolution changes.
		fromSize = new Vector2(Screen.width * 1.2f, Screen.height * 1.2f);
		toSize = new Vector2(Screen.width, Screen.height);
	
		// First
		if (firstProgress < 1.0f) {
			// The factor progress*2 reaches full 0.5 alpha at progress 0.5, about five seconds in;
			// Color.Lerp clamps beyond that.
			firstGuiTexture.color = Color.Lerp(new Color(0.5f,0.5f,0.5f,0.0f), new Color(0.5f,0.5f,0.5f,0.5f), firstProgress * 2.0f);
		
			// Lerp Size
			Rect firstInset = firstGuiTexture.pixelInset;
			// Halving progress makes fade-in cover only the first half of the zoom: at progress 1
			// the width is 1.1x the screen width.
			firstInset.height = Mathf.Lerp(fromSize.y, toSize.y, firstProgress / 2.0f);
			firstInset.width = Mathf.Lerp(fromSize.x, toSize.x, firstProgress / 2.0f);
			
			// Offsets of minus half the size keep the inset centred on the texture's position.
			firstInset.y = Mathf.Lerp(-(fromSize.y/2), -(toSize.y/2), firstProgress / 2.0f);
			firstInset.x = Mathf.Lerp(-(fromSize.x/2), -(toSize.x/2), firstProgress / 2.0f);
			firstGuiTexture.pixelInset = firstInset;
		} else {
		
			// Fade Out
			firstGuiTexture.color = Color.Lerp(new Color(0.5f,0.5f,0.5f,0.0f), new Color(0.5f,0.5f,0.5f,0.5f), 1.0f - (secondProgress * 2.0f));
			
			// Lerp Size
			Rect firstInset = firstGuiTexture.pixelInset;
			// Starting from 0.5 continues the zoom where fade-in stopped, so size never jumps at
			// the handover.
			firstInset.height = Mathf.Lerp(fromSize.y, toSize.y, 0.5f + (secondProgress / 2.0f));
			firstInset.width = Mathf.Lerp(fromSize.x, toSize.x, 0.5f + (secondProgress / 2.0f));
			
			firstInset.y = Mathf.Lerp(-(fromSize.y/2), -(toSize.y/2), 0.5f + (secondProgress / 2.0f));
			firstInset.x = Mathf.Lerp(-(fromSize.x/2), -(toSize.x/2), 0.5f + (secondProgress / 2.0f));
			firstGuiTexture.pixelInset = firstInset;
		}
		
		// Second
		if (secondProgress < 1.0f) {
			secondGuiTexture.color = Color.Lerp(new Color(0.5f,0.5f,0.5f,0.0f), new Color(0.5f,0.5f,0.5f,0.5f), secondProgress * 2.0f);
			
			// Lerp Size
			Rect secondInset = secondGuiTexture.pixelInset;
			secondInset.height = Mathf.Lerp(fromSize.y, toSize.y, secondProgress / 2.0f);
			secondInset.width = Mathf.Lerp(fromSize.x, toSize.x, secondProgress / 2.0f);
			
			secondInset.y = Mathf.Lerp(-(fromSize.y/2), -(toSize.y/2), secondProgress / 2.0f);
			secondInset.x = Mathf.Lerp(-(fromSize.x/2), -(toSize.x/2), secondProgress / 2.0f);
			secondGuiTexture.pixelInset = secondInset;
		} else {
		secondGuiTexture.color = Color.Lerp(new Color(0.5f,0.5f,0.5f,0.0f), new Color(0.5f,0.5f,0.5f,0.5f), 1.0f - (firstProgress * 2.0f));
		
		// Lerp Size
		Rect secondInset = secondGuiTexture.pixelInset;
		secondInset.height = Mathf.Lerp(fromSize.y, toSize.y, 0.5f + (firstProgress / 2.0f));
		secondInset.width = Mathf.Lerp(fromSize.x, toSize.x, 0.5f + (firstProgress / 2.0f));
		
		secondInset.y = Mathf.Lerp(-(fromSize.y/2), -(toSize.y/2), 0.5f + (firstProgress / 2.0f));
		secondInset.x = Mathf.Lerp(-(fromSize.x/2), -(toSize.x/2), 0.5f + (firstProgress / 2.0f));
		secondGuiTexture.pixelInset = secondInset;
	}
		
		// Switch
		if (firstProgress < 1.0f) {
			firstProgress += Time.deltaTime / 10.0f;
		} else if (firstProgress != 1.0f) {
			firstProgress = 1.0f;
			currentShot++;
			if (currentShot == screenshots.Count) {
				currentShot = 0;
			}
			
			// Force change
			secondGuiTexture.texture = screenshots[currentShot];
			
			secondProgress = 0.0f;
		}
		
		if (secondProgress < 1.0f) {
			secondProgress += Time.deltaTime / 10.0f;
		} else if (secondProgress != 1.0f) {
			secondProgress = 1.0f;
			currentShot++;
			if (currentShot == screenshots.Count) {
				currentShot = 0;
			}
			
			// Force change
			firstGuiTexture.texture = screenshots[currentShot];
			firstProgress = 0.0f;
		}		
	}
}
