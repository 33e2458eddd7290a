/*
 * Floats and drives a boat with physics forces from TouchSteering input. While a FloatableWater
 * trigger is being touched, each fixed step applies buoyancy, propeller thrust, hull drag and
 * steering torque to the Rigidbody that Start rebuilds, then sets the engine sound and spray.
 * OnTriggerStay supplies the water each step and FixedUpdate clears it after use.
 */
using UnityEngine;

public class BoatControl : BaseVehicle {

	public Transform engineSpume;

	//Engine pitch
	float rpmPitch = 0.0f;

	public float mass = 3000;
	public float engineForce = 10000;
	public float rudder = 40;
	public float propellerTurningAngle = 20;
	public Vector3 drag = new Vector3(6.0f, 4.0f, 0.2f);
	public float angularDrag = 0.8f;
	public float cogY = -0.5f;
	public Vector3 size = new Vector3(3, 3, 10);
	public float volume = 9000;
	FloatableWater waterSurface;
	public float waterLevelOffset = 0.0f;

	float motor;
	float steer = 0;
	
	public Transform centerOfMass;
	public Transform propellerPosition;
	
	[Range(0,1)]
	public float volumeMultiplier = 1;

    void Awake()
    {
        // Make the engine sound quieter until it is mixed in
        engineSound.volume = 0;

        if (SingletonBehaviour<VehicleManager>.instance.currentVehicle == null)
        {
            SingletonBehaviour<VehicleManager>.instance.currentVehicle = this;
        }
    }

	// Use this for initialization
	void Start () {
		// Any existing Rigidbody is destroyed immediately so a new one can be added in the same
		// call, since Unity allows only one per object.
		if (rigidbody) {
			DestroyImmediate(rigidbody);
		}
		
		this.gameObject.AddComponent<Rigidbody>();
		rigidbody.mass = mass;
		rigidbody.angularDrag = angularDrag;
		// Takes x and z from the centerOfMass transform, which must be assigned, but the height
		// from cogY.
		rigidbody.centerOfMass = new Vector3(centerOfMass.localPosition.x, cogY, centerOfMass.localPosition.z);
		rigidbody.interpolation = RigidbodyInterpolation.Interpolate;

        //Start driving engine sound
        engineSound.mute = SingletonBehaviour<GameManager>.instance.settings.muteFX;
        engineSound.loop = true;
        engineSound.Play();

		if (GetComponentInChildren<Collider>() == null)
			Debug.Log("The Boat needs a collider to float on the water!");
	}

	void FixedUpdate () {
		// waterSurface is cleared at the end of every step, so nothing below runs once
		// OnTriggerStay stops reporting water.
		if (waterSurface == null)
			return;
		
        // Brake subtracts from gas, e.g. gas 1 and brake 0.5 give motor 0.5.
        motor = Mathf.Clamp(SingletonBehaviour<TouchSteering>.instance.gasValue, -1f, 1f) - Mathf.Clamp(SingletonBehaviour<TouchSteering>.instance.breakValue, -1f, 1f);

        // speed still holds the forward speed stored by the previous step, so the rudder responds
        // only above 2.3 in either direction.
        if (speed > 2.3f || speed < -2.3f)
        {
            steer = Mathf.Clamp(SingletonBehaviour<TouchSteering>.instance.steerValue, -1f, 1f);
        }
        else
        {
            steer = 0;
        }

		float waterLevel = waterSurface.collider.bounds.max.y + waterLevelOffset;
		var heightAboveWater = transform.position.y - waterLevel;
		// Fraction of hull height under the surface: with size.y 3, being 1.5 above gives 0, level
		// gives 0.5, and 1.5 below gives 1.
		var volumeFactor = Mathf.Clamp01((-heightAboveWater + 0.5f*size.y)/size.y);
		
		// Moves the lift point toward the lower end of a tilted hull, so buoyancy pushes it back
		// toward level.
		var liftPoint = transform.TransformPoint(-new Vector3(transform.right.y*size.x*0.5f, 0, transform.forward.y*size.z*0.5f));
        liftPoint.x += waterSurface.waveXMotion1 * Mathf.Sin(waterSurface.waveFreq1 * Time.time) + waterSurface.waveXMotion2 * Mathf.Sin(waterSurface.waveFreq2 * Time.time) + waterSurface.waveXMotion3 * Mathf.Sin(waterSurface.waveFreq3 * Time.time);
        liftPoint.z += waterSurface.waveYMotion1 * Mathf.Sin(waterSurface.waveFreq1 * Time.time) + waterSurface.waveYMotion2 * Mathf.Sin(waterSurface.waveFreq2 * Time.time) + waterSurface.waveYMotion3 * Mathf.Sin(waterSurface.waveFreq3 * Time.time);
        // With default gravity, lift matches the 3000 mass when volumeFactor is 1/3, so ignoring
        // drag the boat settles 0.5 above the water level.
        rigidbody.AddForceAtPosition(-volume*volumeFactor*Physics.gravity, liftPoint);
		
		Vector3 propPos = Vector3.zero;
		if (propellerPosition!=null) {
			propPos = propellerPosition.localPosition;
		}
		else {
			propPos = new Vector3(0, -size.y*0.5f, -size.z*0.5f);
		}
		Vector3 propellerPoint = transform.TransformPoint(propPos);
		
		if (propellerPoint.y < waterLevel) {	
			float rad = steer*propellerTurningAngle*Mathf.Deg2Rad;
			// With steer 1 and a 20 degree angle, thrust is about 0.94 forward and 0.34 toward
			// -right.
			var thrustDirection = transform.forward*Mathf.Cos(rad) - transform.right*Mathf.Sin(rad);
			
			// Add more engine power if you try to decelerate with engine force
			float outSizeFactor = 1f;
			// Triples the force when motor opposes the forward motion, e.g. full reverse while
			// moving forward gives 10000*0.25*3 = 7500 instead of 2500.
			if (Mathf.Sign(Vector3.Dot(rigidbody.velocity, transform.forward)) != Mathf.Sign(motor) || Mathf.Approximately(motor, 0f))
				outSizeFactor = 3;
			
			rigidbody.AddForceAtPosition(thrustDirection*engineForce*motor*0.25f*outSizeFactor, propellerPoint);
			
			if (engineSpume!=null) {
				engineSpume.rotation = Quaternion.LookRotation(-transform.forward*Mathf.Sign(motor));
				engineSpume.particleSystem.emissionRate =  Mathf.Abs(motor)*100;
				engineSpume.particleSystem.startSpeed = (rigidbody.velocity*0.5f*motor).magnitude;
				engineSpume.particleSystem.Play();				
			}
			
		}

        // Local Drag
        Vector3 localVelocity = transform.InverseTransformDirection(rigidbody.velocity);
        // Per-axis damping in local space: the defaults resist sideways motion (6) most and
        // lengthwise motion (0.2) least.
        Vector3 dragForce = -Vector3.Scale(localVelocity, drag);

        // Depth of the hull bottom for the current tilt. Applying drag there, below the waterline,
        // resists rolling.
        float dragDepth = Mathf.Abs(transform.forward.y) * size.z * 0.5f + Mathf.Abs(transform.up.y) * size.y * 0.5f;
        var antiRollPos = new Vector3(transform.position.x, waterLevel - dragDepth, transform.position.z);
        // Scales with speed squared, and ranges from 1x out of the water to waterDragFactor when
        // fully submerged.
        rigidbody.AddForceAtPosition(transform.TransformDirection(dragForce) * rigidbody.velocity.magnitude * (1f + volumeFactor * (waterSurface.waterDragFactor - 1f)), antiRollPos);

        rigidbody.AddForce(transform.TransformDirection(dragForce) * 500);
		
		// Steering
		float forwardSpeed = Vector3.Dot(rigidbody.velocity, transform.forward);
        speed = forwardSpeed;

        // The torque below uses a speed clamped to be positive, so this flip reverses the turn
        // when going backwards.
        if (speed < 0)
        {
            steer = -steer;
        }

        // With cogY -0.5, the coasting multiplier 20*cogY*-10 is 100 and the powered one is 30.
        // For example, at speed 10 with rudder 40 and steer 1, the torques are 40000 and 12000.
        if (motor == 0)
        {
            rigidbody.AddTorque(transform.up * Mathf.Clamp(forwardSpeed, 2.5f, 100f) * rudder * steer * 20f * cogY * -10f);
        }
        else
        {
            rigidbody.AddTorque(transform.up * Mathf.Clamp(forwardSpeed, 2.5f, 100f) * rudder * steer * cogY * -60f);
        }
		
		//Update engine sound
		engineSound.volume = 0.3f + Mathf.Abs(motor)*volumeMultiplier;
		// Pitch eases slowly toward |motor|, mapping 0..1 onto a pitch of 0.3..1.0.
		rpmPitch = Mathf.Lerp(rpmPitch, Mathf.Abs(motor), Time.deltaTime*0.4f); 
		engineSound.pitch =  0.3f+0.7f*rpmPitch;

		waterSurface = null;

        // Tiny speeds snap to zero before the next step's steering check.
        if (speed < 0.3 && speed > -0.3)
        {
            speed = 0;
        }
	}

    public override bool MostlyStopped()
    {
        // Only forward speed counts, so sideways drift is ignored.
        return Mathf.Abs(Vector3.Dot(rigidbody.velocity, transform.forward)) <= minParkingSpeed;
    }
	
	void OnTriggerStay (Collider coll) {
		if (coll.GetComponent<FloatableWater>() != null) {
			waterSurface = coll.GetComponent<FloatableWater>();
		}
	}
}
