/*
 * Turns a box collider into a water trigger and holds the three-sine wave and drag settings that
 * BoatControl reads while a boat is inside it.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class FloatableWater : MonoBehaviour {

    public float waveFreq1;
    public float waveXMotion1 = 0.08f, waveYMotion1 = 0.015f;

    public float waveFreq2 = 1.3f;
    public float waveXMotion2 = 0.025f, waveYMotion2 = 0.1f;

    public float waveFreq3 = 0.3f;
    public float waveXMotion3 = 0.125f, waveYMotion3 = 0.03f;

    public float waterDragFactor = 8.0f;

	void Start () {
		collider.isTrigger = true;
	}
}
