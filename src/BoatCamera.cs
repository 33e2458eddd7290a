/*
 * Holds editable distance, height, height-ratio and top-offset camera settings.
 */
using UnityEngine;

public class BoatCamera : MonoBehaviour {

	public float distance = 17.0f;
	public float height = 8.0f;
	public float heightRatio = 0.5f;
	public float topCameraOffset = 30.0f;
}
