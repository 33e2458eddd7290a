using UnityEngine;

/// <summary>
/// Moves the car from the inputs CarMain writes: motor in the gear's direction, brakes, steering
/// that turns faster with speed, and no sideways slide. Braking with speed leaves skid marks.
/// </summary>
public class CarControl : BaseVehicle
{
	public float mass = 1200;
	public float drag = 0.2f;
	public float motorForce = 6000;
	public float brakeForce = 9000;
	// Degrees per second of turn for each unit of forward speed, up to maxTurnRate.
	public float turnRate = 6;
	public float maxTurnRate = 50;
	public float skidWidth = 0.3f;

	[HideInInspector]
	public float steerInput;
	[HideInInspector]
	public float motorInput;
	[HideInInspector]
	public float brakeInput;
	[HideInInspector]
	public float handbrakeInput;
	[HideInInspector]
	public int gearInput;

	Skidmarks skidmarks;
	int lastSkidMark = -1;

	void Start()
	{
		if (!rigidbody)
		{
			gameObject.AddComponent<Rigidbody>();
		}
		rigidbody.mass = mass;
		rigidbody.drag = drag;
		rigidbody.interpolation = RigidbodyInterpolation.Interpolate;

		engineSound.mute = SingletonBehaviour<GameManager>.instance.settings.muteFX;
		engineSound.loop = true;
		engineSound.Play();

		skidmarks = FindObjectOfType(typeof(Skidmarks)) as Skidmarks;
	}

	void FixedUpdate()
	{
		float forwardSpeed = Vector3.Dot(rigidbody.velocity, transform.forward);
		float braking = Mathf.Clamp01(brakeInput + handbrakeInput);

		rigidbody.AddForce(transform.forward * motorInput * gearInput * motorForce);
		if (braking > 0 && Mathf.Abs(forwardSpeed) > 0.1f)
		{
			rigidbody.AddForce(-transform.forward * Mathf.Sign(forwardSpeed) * braking * brakeForce);
		}

		// Reversing turns the car the other way, as a real car does.
		float turn = steerInput * Mathf.Clamp(forwardSpeed * turnRate, -maxTurnRate, maxTurnRate);
		rigidbody.angularVelocity = transform.up * turn * Mathf.Deg2Rad;
		rigidbody.velocity -= transform.right * Vector3.Dot(rigidbody.velocity, transform.right);

		speed = forwardSpeed;
		engineSound.pitch = 0.5f + 0.5f * Mathf.Abs(motorInput);

		if (braking > 0 && Mathf.Abs(forwardSpeed) > 1 && skidmarks != null)
		{
			Vector3 ground = new Vector3(transform.position.x, collider.bounds.min.y, transform.position.z);
			lastSkidMark = skidmarks.AddSkidMark(ground, Vector3.up, braking, skidWidth, lastSkidMark);
		}
		else
		{
			lastSkidMark = -1;
		}
	}

	public override bool MostlyStopped()
	{
		return Mathf.Abs(Vector3.Dot(rigidbody.velocity, transform.forward)) <= minParkingSpeed;
	}
}
