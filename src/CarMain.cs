using UnityEngine;

/// <summary>
/// Each frame this turns touch input into the current car's steering, pedals and gear.
/// </summary>
public class CarMain : SingletonBehaviour<CarMain>  {
	public bool reverseRequiresStop = false;

	int m_currentCar;
	CarControl m_Car;
	
	bool m_bBrakeRelease;
	
	/// <summary>
	/// Compared with squared forward speed when reverseRequiresStop is set, but with raw speed and
	/// pedal values otherwise.
	/// </summary>
	float GEARSPEEDMIN = 0.2f;
	
	
		
	void Awake()
	{
		// init values
		m_Car = SingletonBehaviour<VehicleManager>.instance.currentVehicle.GetComponent<CarControl>();
		
	}
	
	public bool canReverse = false;
	public bool invokeReverse = false;
	
	
	// Update is called once per frame
	void Update () {
		// send input
		SendInput( m_Car );		
	}
	
	void SendInput( CarControl Car  )
	{
		
		// Input smoothing
		float i_steerInput = 0.0f; 
		float i_motorInput = 0.0f;
		float i_brakeInput = 0.0f;
		float i_handbrakeInput = 0.0f;
			
		i_steerInput = Mathf.Clamp(SingletonBehaviour<TouchSteering>.instance.steerValue,-1f,1f);
		i_motorInput = Mathf.Clamp(SingletonBehaviour<TouchSteering>.instance.gasValue,0f,1f);
		i_brakeInput = Mathf.Clamp(SingletonBehaviour<TouchSteering>.instance.breakValue,0f,1f);

		
		//------------
		// gear changes
		// get direction
		float velocityDir = Vector3.Dot( Car.rigidbody.velocity, Car.transform.forward );
		float velocityRightDir = Vector3.Dot( Car.rigidbody.velocity, Car.transform.right );
		float yawSpeed = Car.rigidbody.angularVelocity.magnitude;
		
		// get velocitySquare
		float velocitySquare = velocityDir * velocityDir;
		// Squared in place, so sideways speed is later compared as a square too.
		velocityRightDir *= velocityRightDir;
	
		float gasInput=0;
		float breakInput=0;
		
		// if reverse requires stopping then we need more complicated logic
		if( reverseRequiresStop == true )
		{
				//----------------------
				// car speed ~= 0
				if( velocitySquare < GEARSPEEDMIN && i_motorInput == 0 && i_brakeInput == 0 ) 
				{
						// Nearly stopped with both pedals released: the gear goes to neutral, and
						// the flag lets the next pedal pick a direction.
						m_bBrakeRelease = true;		
						Car.gearInput = 0;
				}
				
				//------------------------------
				if( m_bBrakeRelease == true )
				{
						if( velocitySquare < GEARSPEEDMIN )
						{
								// reverse
								if( i_brakeInput > 0.0f )
								{
										Car.gearInput = -1;
								}
								// forward
								if( i_motorInput > 0.0f )
								{
										// Checked after brake, so gas wins when both are held.
										Car.gearInput = 1;
								}
						}
						// check for forward/reverse switching
						else
						{
								// check drifting
								if( velocityRightDir < GEARSPEEDMIN
								&&  yawSpeed < GEARSPEEDMIN )
								{
										// 1) car is moving forward  and right stick
										if( velocityDir > 0 )
										{
												// Only applies when the car is neither sliding
												// sideways nor yawing. Any pedal while rolling
												// forward selects forward gear.
												if( Car.gearInput <= 0
												&&  (i_motorInput > 0 || i_brakeInput > 0) )
												{
														Car.gearInput = 1;
												}
										}							
																				
										// 2) car is moving reverse and left stick
										if( velocityDir < 0 )
										{
												if( Car.gearInput >= 0
												&&  (i_motorInput > 0 || i_brakeInput > 0) )
												{
														Car.gearInput = -1;
												}
										}
								}
						
						}
				}
		
				// car is in reverse gear
				if( Car.gearInput < 0 )
				{
					// In reverse the brake pedal drives and the gas pedal brakes. Any braking then
					// clears the release flag.
					gasInput = i_brakeInput;
					breakInput = i_motorInput;
				}
				// car is in forward gear
				else
				{
					gasInput = i_motorInput;
					breakInput = i_brakeInput;
				}
			
				// reset release flag
				if( breakInput > 0 )
					m_bBrakeRelease = false;
		}
		// else if reverse does not require stopping
		else
		{
			// MOVING METHOD A) requires passing the speed to switch direction
				// if gokart moving then forward
				if( velocityDir > GEARSPEEDMIN )
				{
					invokeReverse = false;
					canReverse = false;
					CancelInvoke("CanReverse");
				}
				// else if not moving, or moving backwards 
				else
				{
					// invokeReverse keeps a single CanReverse pending. Reverse is allowed 0.7 s
					// after forward speed drops to 0.2 or less.
					if(!invokeReverse)
					{
						invokeReverse = true;
						Invoke("CanReverse", 0.7f);
					}
				}
				// MOVING
					if( velocityDir > GEARSPEEDMIN  )
					{
						Car.gearInput = 1;
						gasInput = i_motorInput;
						breakInput = i_brakeInput;
					}
					// BRAKING/REVERSE
					else if( velocityDir <= GEARSPEEDMIN  &&  i_brakeInput > GEARSPEEDMIN && canReverse == true )
					{
						Car.gearInput = -1;
						gasInput = i_brakeInput;
						breakInput = 0;
					}
					// PRE-MOVING
					else if( i_motorInput > GEARSPEEDMIN  &&  i_brakeInput <= 0.0f )
					{
						Car.gearInput = 1;
						gasInput = i_motorInput;
						breakInput = 0;
					}
					// PRE-MOVING
					else if( i_motorInput > GEARSPEEDMIN  )
					{
						// Both pedals held: forward gear, but gas and brake stay 0.
						Car.gearInput = 1;
					}
					// PRE-REVERSE
					else if( i_brakeInput > GEARSPEEDMIN  )
					{
						Car.gearInput = -1;
					}
					else
					{
						Car.gearInput = 0;
					}

		}
		
		// send the input to the car
		Car.steerInput = i_steerInput;
		Car.motorInput = gasInput;
		Car.brakeInput = breakInput;
		// The handbrake is always sent as 0.
		Car.handbrakeInput = i_handbrakeInput;
	}
	

	void CanReverse()
	{
		canReverse = true;
	}
}
