/*
 * Holds camera view settings as inspector fields and has no behaviour.
 */
using UnityEngine;

public class CarCameras : MonoBehaviour {
	public float viewDistance = 17f;
	public float viewHeight = 8f;
	public float topCameraOffset = 30f;
	public float targetHeightRatio = 0.5f;

}
