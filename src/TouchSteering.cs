/*
 * Turns touches, tilt and on-screen buttons into steer, gas and brake values between -1 and 1 and
 * drives the matching HUD widgets. Awake builds the motor lever, wheel and turn-button widgets
 * under the GUI camera and records their offsets; Start then lays them out for the player's hand
 * and steering mode from GameManager settings. Each Update raycasts touches against tagged
 * widgets, smooths the lever into motorValue, splits it into gasValue and breakValue, and computes
 * steerValue for whichever steering mode is active. The camera buttons only set flags on
 * CamSmoothFollow or change cameraRotation.
 */
using UnityEngine;

public class TouchSteering : SingletonBehaviour<TouchSteering>
{
	public Camera guiCamera;
	
	/// <summary>
	/// The wheel may turn 540 degrees each way; steerValue is angle divided by this, so 270 degrees
	/// gives 0.5.
	/// </summary>
	public float maxAngle = 540;
	private float rotationSpeed = 90;
	
	/// <summary>
	/// Units per second for button steering and for returning to center: from full lock it takes
	/// 0.3 seconds to reach 0.1, then the value snaps to zero.
	/// </summary>
	private float steeringWheelRotationSpeed = 3;
	private Transform guiContainer;
	
	[HideInInspector]
	public float steerValue;
	[HideInInspector]
	public float gasValue;
	private float lastGasValue = 0;
	[HideInInspector]
	public float motorValue;
	
	public float breakValue;
	private float lastBrakeValue = 0;
	
	public float cameraRotation = 0;
	public float angle;
	int direction;
		
	Rect touchZone;
	
	public bool wheelSteering { get { return SingletonBehaviour<GameManager>.instance.settings.wheelSteering; } }
	public bool buttonSteering { get { return SingletonBehaviour<GameManager>.instance.settings.buttonSteering; } }
	public bool tiltSteering { get { return SingletonBehaviour<GameManager>.instance.settings.tiltSteering; } }
	
	bool rightHanded { get { return SingletonBehaviour<GameManager>.instance.settings.rightHanded; } }
		
	public GameObject motorPrefab;
	GameObject motorGO;
		
	Transform motorGearValue;
	Transform motorGear;
	
	public GameObject steeringWheelPrefab;
	Transform steeringWheel;
	
	public GameObject steeringButtonsPrefab;
	GameObject steeringButtonsGO;
	
	Vector2 wheelCenter;
	Vector2 gasOffset;
	Vector2 brakeOffset;
	Vector2 turnLeftOffset;
	Vector2 turnRightOffset;
	Vector2 motorOffset;
	
	Vector2 startPosition;
	Vector2 lastPosition;
	Vector2 touchPosition;
	Vector2 relativePosition;
	Vector2 desiredPosition;
	Vector2 lastRelativePosition;
	
	Vector2 tmpPosition;
	
	/// <summary>
	/// Finger ids that own the lever and the wheel; -1 means free, and a finger already steering
	/// cannot claim the lever.
	/// </summary>
	int activeMotorTouch = -1;
	int activeTouch = -1;
	
	float motorPosition;
	
	bool steering = false;
	
	Color positiveValueColor = new Color(0, 0.8f, 0, 0.2f);
	Color negativeValueColor = new Color(0.8f, 0, 0, 0.2f);
	
	Ray ray;
	RaycastHit hit;
	
	public float buttonSteerValue;
	
	Vector2 calculationCenter;
	 		
	CamSmoothFollow vehicleCamera;
		
	bool turnCameraLeft;
	bool turnCameraRight;
	
	public bool turnLeft;
	public bool turnRight;
	
	HudElementController wheelHudElement,gasHudElement,brakeHudElement,turnLeftHudElement,turnRightHudElement,motorHudElement,joystickHudElement;
	
	void Awake()
	{
		vehicleCamera = FindObjectOfType(typeof(CamSmoothFollow)) as CamSmoothFollow;
		
		guiContainer = guiCamera.transform.Find("GUI");
		
		motorGO = Instantiate(motorPrefab) as GameObject;
		motorGO.transform.parent = guiContainer;
		
		motorHudElement = motorGO.GetComponent<HudElementController>();
		motorHudElement.guiCamera = guiCamera;
		
		motorGearValue = motorGO.transform.Find("MotorPower");
		motorGear = motorGO.transform.Find("MotorLever");
		
		steeringWheel = (Instantiate(steeringWheelPrefab) as GameObject).transform;
		steeringWheel.parent = guiContainer;
		
		steeringButtonsGO = Instantiate(steeringButtonsPrefab) as GameObject;
		steeringButtonsGO.transform.parent = guiContainer;
		
		turnLeftHudElement = steeringButtonsGO.transform.Find("TurnLeft").GetComponent<HudElementController>();
		turnLeftHudElement.guiCamera = guiCamera;
		
		turnRightHudElement = steeringButtonsGO.transform.Find("TurnRight").GetComponent<HudElementController>();
		turnRightHudElement.guiCamera = guiCamera;
		
		wheelHudElement = steeringWheel.GetComponent<HudElementController>();
		wheelHudElement.guiCamera = guiCamera;
		
		// These offsets are kept as first set so the handedness switches can rebuild signed
		// offsets from their magnitudes.
		motorOffset = motorHudElement.ScreenPositionOffset;
		wheelCenter = wheelHudElement.ScreenPositionOffset;
		turnLeftOffset = turnLeftHudElement.ScreenPositionOffset;
		turnRightOffset = turnRightHudElement.ScreenPositionOffset;
	
		// UpdateGasBrakeButtons does nothing until this is set, so layout calls made before this
		// point are ignored.
		everythingSet = true;
	}
	
	void Start () 
	{
		if(rightHanded)
		{
			ChangeToRightHanded();
		}
		else
		{
			ChangeToLeftHanded();
		}
		
		// Button steering wins over tilt, and wheel steering is the fallback when neither flag is
		// set.
		if(buttonSteering)
		{
			ChangeToButtonSteering();
		}
		else if(tiltSteering)
		{
			ChangeToTiltSteering();
		}
		else
		{
			ChangeToWheelSteering();
		}
		
		motorGO.SetActive(true);
	}

	
	public void Reset()
	{
		gasValue = 0;
		breakValue = 0;
		motorValue = 0;
		motorPosition = 0;
	}
	
	public void ChangeToRightHanded()
	{
		wheelHudElement.AlignPosition = HudElementController.BorderPart.LeftBottom;
		wheelCenter.x = Mathf.Abs(wheelCenter.x);
		wheelHudElement.ScreenPositionOffset.x = wheelCenter.x;
		wheelHudElement.UpdateElement();
		
		
		UpdateGasBrakeButtons();
	
		turnLeftHudElement.AlignPosition = HudElementController.BorderPart.LeftBottom;
		turnLeftHudElement.ScreenPositionOffset.x = Mathf.Abs(turnLeftOffset.x);
		turnLeftHudElement.UpdateElement();
		
		turnRightHudElement.AlignPosition = HudElementController.BorderPart.LeftBottom;
		turnRightHudElement.ScreenPositionOffset.x = Mathf.Abs(turnRightOffset.x);
		turnRightHudElement.UpdateElement();
	}
	
	/// <summary>
	/// The two turn buttons swap offsets here, so on the right edge they mirror their left-hand
	/// order.
	/// </summary>
	public void ChangeToLeftHanded()
	{
		wheelHudElement.AlignPosition = HudElementController.BorderPart.RightBottom;
		wheelCenter.x = -Mathf.Abs(wheelCenter.x);
		wheelHudElement.ScreenPositionOffset.x = wheelCenter.x;
		wheelHudElement.UpdateElement();

		UpdateGasBrakeButtons();
		
		turnLeftHudElement.AlignPosition = HudElementController.BorderPart.RightBottom;
		turnLeftHudElement.ScreenPositionOffset.x = -Mathf.Abs(turnRightOffset.x);
		turnLeftHudElement.UpdateElement();
		
		turnRightHudElement.AlignPosition = HudElementController.BorderPart.RightBottom;
		turnRightHudElement.ScreenPositionOffset.x = -Mathf.Abs(turnLeftOffset.x);
		turnRightHudElement.UpdateElement();
	}
	
	public void ChangeToButtonSteering()
	{
		steeringButtonsGO.SetActive(true);
		steeringWheel.gameObject.SetActive(false);
		
		UpdateGasBrakeButtons();
	}
	
	public void ChangeToTiltSteering()
	{
		steeringButtonsGO.SetActive(false);
		steeringWheel.gameObject.SetActive(true);
		
		UpdateGasBrakeButtons();
	}
	
	/// <summary>
	/// Right-handed players get the lever on the right edge and left-handed players on the left,
	/// opposite to the wheel and turn buttons.
	/// </summary>
	void UpdateGasBrakeButtons()
	{
		if(!everythingSet) return;
		
		if(SingletonBehaviour<GameManager>.instance.settings.rightHanded)
		{
			motorHudElement.AlignPosition = HudElementController.BorderPart.RightBottom;
			motorHudElement.ScreenPositionOffset.x = -Mathf.Abs(motorOffset.x);
			motorHudElement.UpdateElement();
	
			foreach(MotorElementSetup element in motorGO.GetComponentsInChildren<MotorElementSetup>())
			{
				element.ChangeToRight();
			}
		}
		else
		{
			motorHudElement.AlignPosition = HudElementController.BorderPart.LeftBottom;
			motorHudElement.ScreenPositionOffset.x = Mathf.Abs(motorOffset.x);
			motorHudElement.UpdateElement();
			
			foreach(MotorElementSetup element in motorGO.GetComponentsInChildren<MotorElementSetup>())
			{
				element.ChangeToLeft();
			}
		}
	}
	
	public void ChangeToWheelSteering()
	{
		steeringButtonsGO.SetActive(false);
		steeringWheel.gameObject.SetActive(true);
		
		UpdateGasBrakeButtons();
	}
	
	/// <summary>
	/// Any manual turn leaves the front and top camera modes.
	/// </summary>
	public void TurnCameraLeft(bool pressed)
	{
		vehicleCamera.frontCarCamera = false;
		vehicleCamera.topCarCamera = false;
	
		if(pressed)
		{
			// Starts from the camera's current angle so manual turning continues from where auto
			// rotation left it.
			cameraRotation = vehicleCamera.wantedRotationAngle;
			
			vehicleCamera.autoRotate = false;
			turnCameraLeft = true;
		}
		else
		{
			turnCameraLeft = false;
		}		
	}
	
	public void TurnCameraRight(bool pressed)
	{
		vehicleCamera.frontCarCamera = false;
		vehicleCamera.topCarCamera = false;
	
		if(pressed)
		{
			cameraRotation = vehicleCamera.wantedRotationAngle;
			
			vehicleCamera.autoRotate = false;
			turnCameraRight = true;
		}
		else
		{
			turnCameraRight = false;
		}
	}
	
	public void TurnCameraAuto()
	{
		vehicleCamera.topCarCamera = false;
		vehicleCamera.frontCarCamera = false;	
		vehicleCamera.autoRotate = true;
	}
	
	public void TopCamera()
	{
		vehicleCamera.frontCarCamera = false;
		vehicleCamera.autoRotate = false;
		vehicleCamera.topCarCamera = true;
	}
	
	public void CarFrontCamera()
	{
		vehicleCamera.frontCarCamera = true;
		vehicleCamera.autoRotate = false;
		vehicleCamera.topCarCamera = false;
	}
	
	float accX = 0;
	float prevAccelerationX = 0;
	
	bool everythingSet = false;
	
	bool gasHit = false;
	bool brakeHit = false;
	
	void Update () 
	{
		gasValue = 0;
		breakValue = 0;
		
		gasHit = false;
		brakeHit = false;
			
		// In button mode steering is cleared each frame and set again by the turn flags or by
		// touches on turn buttons; both sources add, so a flag plus a touch on the same side turns
		// twice as fast.
		if(buttonSteering)
		{
			steering = false;
			
			if(turnLeft)
			{
				steering = true;
				
				buttonSteerValue -= steeringWheelRotationSpeed * Time.deltaTime;
				buttonSteerValue = Mathf.Clamp(buttonSteerValue, -1, 1);
			}
			else if(turnRight)
			{
				steering = true;
				
				buttonSteerValue += steeringWheelRotationSpeed * Time.deltaTime;
				buttonSteerValue = Mathf.Clamp(buttonSteerValue, -1, 1);
			}
		}
					
		if(turnCameraLeft)
		{
			cameraRotation += rotationSpeed * Time.deltaTime;
		}
		
		if(turnCameraRight)
		{
			cameraRotation -= rotationSpeed * Time.deltaTime;
		}
				
		
		// Only one to five touches are read; with none, or six or more, the last lever position
		// and wheel touch stay as they were.
		if(Input.touchCount > 0 && Input.touchCount < 6)
		{
			foreach(Touch touch in Input.touches)
			{
				// Only objects within 3 units of the GUI camera are hit.
				if (Physics.Raycast (guiCamera.ScreenPointToRay(touch.position), out hit, 3)) 
				{
					if (hit.transform.tag == "breakPedal")
					{
						// Touching the brake pedal recentres the lever; the smoothing below then
						// eases motorValue to zero.
						motorPosition = 0;
					}
					else if (hit.transform.tag == "gasPedal")
					{
						// A finger claims the lever only on its first frame and only if it is not
						// the wheel finger; later frames of the same finger then move it.
						if(activeMotorTouch == -1 && touch.fingerId != activeTouch)
						{
							if(touch.phase == TouchPhase.Began)
							{
								activeMotorTouch = touch.fingerId;
							}
						}
						
						if(activeMotorTouch == touch.fingerId)
						{
							motorPosition = touch.position.y;
							motorPosition = motorPosition/guiCamera.pixelHeight;
							
							// Maps screen height to lever travel: at 0.28 of the height the lever
							// is at 0, at 0.46 it is +1 and at 0.10 it is -1.
							motorPosition -= 0.28f;
							motorPosition /= 0.18f;
							
							motorPosition = Mathf.Clamp(motorPosition, -1, 1);
						
							// Dead zone of about 1.3% of screen height on each side of the center.
							if(Mathf.Abs(motorPosition) <= 0.07f)
							{
								motorPosition = 0;
							}
						}
						
						if(activeMotorTouch == touch.fingerId)
						{
							if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
							{
								activeMotorTouch = -1;
							}
						}
					}
					
					
					if(buttonSteering)
					{
						if (hit.transform.tag == "turnLeft")
						{
							steering = true;
							
							buttonSteerValue -= steeringWheelRotationSpeed * Time.deltaTime;
							buttonSteerValue = Mathf.Clamp(buttonSteerValue, -1, 1);
						}
						else if (hit.transform.tag == "turnRight")
						{
							steering = true;
							
							buttonSteerValue += steeringWheelRotationSpeed * Time.deltaTime;
							buttonSteerValue = Mathf.Clamp(buttonSteerValue, -1, 1);
						}
					}
				}
				
				if(wheelSteering)
				{
					tmpPosition = touch.position;
					tmpPosition.x = tmpPosition.x/guiCamera.pixelWidth;
					tmpPosition.y = tmpPosition.y/guiCamera.pixelHeight;
					
					if(touch.phase == TouchPhase.Began && activeTouch == -1)
					{
						// A wheel touch must start in the lower 60% of the screen and within 60%
						// of the width from the wheel's side.
						if((rightHanded ? tmpPosition.x < 0.6f : tmpPosition.x > 0.4f) && tmpPosition.y < 0.6f)
						{							
							activeTouch = touch.fingerId;
							steering = true;
							
							startPosition = touch.position;	
					
							startPosition.x = startPosition.x/guiCamera.pixelWidth;
							startPosition.y = startPosition.y/guiCamera.pixelHeight;
							
							relativePosition = startPosition;
							lastRelativePosition = relativePosition;
							lastPosition = relativePosition - wheelCenter;
							if(!rightHanded)
							{
								// For left-handed play x is mirrored so the wheel math runs as if
								// the wheel sat on the left.
								lastPosition.x = 1 - relativePosition.x - Mathf.Abs(wheelCenter.x);
							}
							
							direction = (int)AngleDir(lastPosition, relativePosition - wheelCenter, Vector3.forward);
						}
					}
					
					if(touch.fingerId == activeTouch)
					{
						touchPosition = touch.position;
						relativePosition.x = touchPosition.x/guiCamera.pixelWidth;
						relativePosition.y = touchPosition.y/guiCamera.pixelHeight;
					}
					
					if(touch.fingerId == activeTouch)
					{
						if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
						{
							activeTouch = -1;
							steering = false;
							direction = 0;
						}
					}
				}
			}
		}
		
		// Eases the lever value toward the touch position, three times faster when moving toward
		// zero than when pushing away, and snaps once within 0.02.
		if(Mathf.Abs(motorValue - motorPosition) >= 0.02f)
		{
			motorValue = Mathf.Lerp(motorValue, motorPosition, Time.deltaTime * (Mathf.Abs(motorPosition) < Mathf.Abs(motorValue) ? 3.0f : 1.0f));
		}
		else
		{
			motorValue = motorPosition;
		}
		
		// gasValue and breakValue are never both nonzero: motorValue 0.4 gives gas 0.4, and -0.4
		// gives brake 0.4.
		if(motorValue > 0)
		{
			gasValue = motorValue;
		}
		else
		{
			gasValue = 0;
		}
		
		if(motorValue < 0)
		{
			breakValue = -(motorValue);
		}
		else
		{
			breakValue = 0;
		}
		
		// The lever graphic follows the raw touch position, not the smoothed value, moving 0.4
		// units either way at full travel.
		motorGear.localPosition = new Vector3(motorGear.localPosition.x, motorPosition / 2.5f, motorGear.localPosition.z);
	
		UpdateMotorValue();
		
		if(wheelSteering)
		{
			if (InSteeringRange (relativePosition))
			{
				if(!rightHanded)
				{
					relativePosition.x = 1 - relativePosition.x;
				}
						
				calculationCenter = wheelCenter;
				calculationCenter.x = Mathf.Abs(wheelCenter.x);
				
				// Slerp with factor deltaTime*4 makes the wheel lag behind the finger, and the
				// angle swept between the old and new vectors is added or subtracted by the sign
				// AngleDir gives.
				desiredPosition = Vector3.Slerp(lastPosition, relativePosition-calculationCenter, Time.deltaTime * 4);
		
				direction = (int)AngleDir(lastRelativePosition-calculationCenter, relativePosition-calculationCenter, Vector3.forward);
		
				if(!rightHanded)
				{
					direction *= -1;
				}
				
				if(direction == -1)
				{
					angle += Vector3.Angle(desiredPosition, lastPosition); 
				}
				else if(direction == 1)
				{
					angle -= Vector3.Angle(desiredPosition, lastPosition);
				}
				
				// Clamping holds angle within plus or minus maxAngle, so steerValue stays between
				// -1 and 1.
				angle = Mathf.Clamp(angle, -maxAngle, maxAngle);
				
				if(Mathf.Abs(angle) <= maxAngle)
				{
					steeringWheel.localRotation = Quaternion.Euler(0, 0, angle);
					steerValue = angle/maxAngle;
				}
				
				lastPosition = desiredPosition;
				lastRelativePosition = relativePosition;
			}
			else
			{				
				// With no wheel touch the wheel returns to center at 3 per second and snaps to
				// zero below 0.1; angle is reset from steerValue so the next grab continues from
				// there.
				if(Mathf.Abs(steerValue) > 0.1f)
				{
					steerValue -= steeringWheelRotationSpeed * Time.deltaTime * Mathf.Sign(steerValue);
					steeringWheel.localRotation = Quaternion.Euler(0, 0, steerValue*maxAngle);
				}
				else
				{
					steeringWheel.localRotation = Quaternion.Euler(0, 0, 0);
					steerValue = 0;
				}				
				
				angle = steerValue*maxAngle;
			}
		}
		else if(tiltSteering)
		{				
			// Lateral tilt is scaled by 4, so a quarter-g tilt reaches full lock, then smoothed
			// against the previous frame with factor deltaTime*10 and clamped.
			accX = Input.acceleration.x * 4;
			accX = Mathf.Clamp(Mathf.Lerp(prevAccelerationX, accX, Time.deltaTime * 10), -1, 1);
			
			if(accX != 0)
			{
				steering = true;
			}
			else
			{
				steering = false;	
			}
			
			prevAccelerationX = accX;
			
			if(!steering)
			{
				if(Mathf.Abs(accX) > 0.1f)
				{
					accX -= steeringWheelRotationSpeed * Time.deltaTime * Mathf.Sign(accX);	
				}
				else
				{
					accX = 0;
				}
			}
			
			steerValue = accX;
		}
		else if(buttonSteering)
		{
			if(!steering)
			{
				if(Mathf.Abs(buttonSteerValue) > 0.1f)
				{
					buttonSteerValue -= steeringWheelRotationSpeed * Time.deltaTime * Mathf.Sign(buttonSteerValue);
				}
				else
				{
					buttonSteerValue = 0;
				}
			}
			
			steerValue = buttonSteerValue;
		}
	}
	
	/// <summary>
	/// The lever bar length follows motorValue on local z; its children are tinted green while the
	/// value is positive and red at zero or below.
	/// </summary>
	void UpdateMotorValue()
	{
		motorGearValue.localScale = new Vector3(motorGearValue.localScale.x, motorGearValue.localScale.y, -motorValue);
		
		if(motorValue > 0)
		{
			foreach(Transform tr in motorGearValue)
			{
				tr.renderer.material.SetColor("_TintColor", positiveValueColor);
			}
		}
		else
		{
			foreach(Transform tr in motorGearValue)
			{
				tr.renderer.material.SetColor("_TintColor", negativeValueColor);
			}
		}
	}
	
	/// <summary>
	/// Also requires steering to be true, so the wheel only follows an active wheel touch.
	/// </summary>
	bool InSteeringRange(Vector2 position)
	{
		if(rightHanded)
		{
			return (position.x < 0.6f && position.y < 0.6f && steering);
		}
		else
		{
			return (position.x > 0.4f && position.y < 0.6f && steering);
		}
	}
		
	void OnDisable()
	{
		// Hides whichever steering widget the current mode uses, plus the lever, skipping this
		// outside play mode or when GameManager is gone.
		if(Application.isPlaying)
		{
			if(SingletonBehaviour<GameManager>.instance != null)
			{
				if(buttonSteering)
				{
					steeringButtonsGO.SetActive(false);
				}
				else
				{
					steeringWheel.gameObject.SetActive(false);
				}
				
				motorGO.SetActive(false);
			}
		}
	}
	
	void OnEnable()
	{
		// Checks GameManager's own everythingSet, not this component's, before showing widgets and
		// reapplying the lever layout.
		if(SingletonBehaviour<GameManager>.instance != null && SingletonBehaviour<GameManager>.instance.everythingSet)
		{
			if(buttonSteering)
			{
				steeringButtonsGO.SetActive(true);
			}
			else
			{
				steeringWheel.gameObject.SetActive(true);
			}
			
			motorGO.SetActive(true);
			
			UpdateGasBrakeButtons();
		}
	}
	
	/// <summary>
	/// Returns the sign of (fwd × targetDir)·up; with up = forward, fwd (1,0,0) and target (0,1,0)
	/// give 1, swapped they give -1, and parallel vectors give 0.
	/// </summary>
	float AngleDir(Vector3 fwd, Vector3 targetDir, Vector3 up) 
	{
		Vector3 perp = Vector3.Cross(fwd, targetDir);
		float dir = Vector3.Dot(perp, up);
	 
		if (dir > 0.0) 
		{	
			return 1.0f;
		} 
		else if (dir < 0.0) 
		{
			return -1.0f;
		}
		
		return 0.0f;
	}  
}
