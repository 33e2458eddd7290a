/*
 * Spins the object about its local Z axis at a speed that eases toward a target set by
 * TouchSteering's gas and brake input.
 */
using UnityEngine;

public class RotateRottotor : MonoBehaviour {
	
	private Transform _transform;

    private float targetRotation;

    public float rotationSpeed = 90;

    private void Awake() {
		_transform = transform;
	}

	private void Update() {
		// For example, gas 0.5 and brake 0 give a target of 90 + 500 = 590 degrees per second.
		targetRotation = Mathf.Lerp(targetRotation, rotationSpeed + 1000 * Mathf.Abs(SingletonBehaviour<TouchSteering>.instance.gasValue + SingletonBehaviour<TouchSteering>.instance.breakValue), Time.deltaTime);
		_transform.localRotation *= Quaternion.Euler(0, 0, targetRotation * Time.deltaTime);
	}
}
