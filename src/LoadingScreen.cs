/*
 * Stretches the splash texture across the whole screen and starts loading scene 1 in the
 * background.
 */
using UnityEngine;

public class LoadingScreen : MonoBehaviour {


	public GUITexture splash;

	void Awake () {
		splash.pixelInset = new Rect(0, 0, Screen.width, Screen.height);
	}

	// Use this for initialization
	void Start () {
		Application.LoadLevelAsync(1);
	}
}
