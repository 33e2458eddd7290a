/*
 * Leads the vehicle through an ordered series of checkpoints, then scores how well it is parked.
 * Start hides the parking area and all checkpoints except the first. TryToCheckPoint moves through
 * the checkpoints in name order and shows the area after the last one. Each frame, Update turns
 * the distance and heading difference into 0–100 accuracies. Once parking is allowed, LateUpdate
 * drives the progress bar and ends the game when the vehicle stops accurately with the gas
 * released.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParkingArea : SingletonBehaviour<ParkingArea> 
{
	public float minPosition = 0.5f;			// In meters            
	public float maxPosition = 6f;				// In meters
	public float minAngle = 3f;					// In degrees
	public float maxAngle = 14f;				// In degrees
	
	public ParkingAreaTypes parkingAreaType;
	private BaseVehicle vehicle;
	public Transform parkingAreaCenter;
	public int distanceAcc;
	public int angleAcc;
	public int totalAcc;
	public int checkpointIdx;
	
	public List<Transform> checkpoints = new List<Transform>();
	private List<GameObject> vehicleGhosts = new List<GameObject>();
	private float a, b, aa, bb;
	private Vector3 carPosition;
	private float distance;
	private float angle;
	
	private bool gameEnd;
	private bool canPark;

	
	private Vector3 areaPosition
	{
		get
		{
			return new Vector3(parkingAreaCenter.position.x, 0, parkingAreaCenter.position.z);
		}
	}
	
	private void Awake()
	{
		// With the defaults, a ≈ -18.18 and b ≈ 109.09, so a distance of 0.5 m maps to 100 and 6 m
		// maps to 0.
		a = 100/(minPosition-maxPosition);				// Slope
		b = -a*maxPosition;							// Intercept

		// With the defaults, aa ≈ 9.09 and bb ≈ -27.27, so 3° maps to 0 and 14° to 100; this score
		// is later subtracted as a penalty.
		aa = 100/(maxAngle-minAngle);					// Slope
		bb = -aa*minAngle;								// Intercept
	}
	
	private void Start()
	{
		vehicle = VehicleManager.instance.currentVehicle;
		
		if (parkingAreaCenter ==  null)
			parkingAreaCenter = GameObject.FindGameObjectWithTag(TagManager.parkingArea).transform;		

		if (parkingAreaType == ParkingAreaTypes.ghosts)
		{
			foreach(Transform child in parkingAreaCenter)
			{
				vehicleGhosts.Add(child.gameObject);
				child.gameObject.SetActive(false);		// Disable all models
			}
		
			// Sorts ghosts vehicles list, to make sure, it's exactly in the same order as the list of car in GameManager
			vehicleGhosts.Sort
			(delegate (GameObject x, GameObject y)
		 	{
				return string.Compare(x.gameObject.name, y.gameObject.name);
			});
		
			// selectedCar must be a valid index into the name-sorted ghost list.
			if (vehicleGhosts[GameManager.instance.selectedCar] != null)
				vehicleGhosts[GameManager.instance.selectedCar].SetActive (true);		// Enable the selected car ghost
		}
		// Kept hidden until TryToCheckPoint has passed the last checkpoint.
		parkingAreaCenter.gameObject.SetActive(false);							// Disable Parking Area
				
		foreach (GameObject g in GameObject.FindGameObjectsWithTag(TagManager.checkpoint))
		{
			checkpoints.Add (g.transform);
			g.SetActive(false);
		}
		
		checkpoints.Sort
		(delegate (Transform x, Transform y)
		 {
			return string.Compare(x.gameObject.name, y.gameObject.name);
		});
		
		// Only the first checkpoint starts visible; each later one is revealed when its
		// predecessor is hit.
		checkpoints[0].gameObject.SetActive(true);
	}
	
	public bool TryToCheckPoint (Transform checkpoint)
	{
		// Only the checkpoint currently expected counts; hitting any other returns false and
		// changes nothing.
		if (checkpoints[checkpointIdx] == checkpoint)
		{
			checkpointIdx++;

			if (checkpointIdx == checkpoints.Count)
			{
				canPark = true;
				parkingAreaCenter.gameObject.SetActive(true);				// Enable Parking Area
			}
			else
			{
				checkpoints[checkpointIdx].gameObject.SetActive(true);
			}
			
			return true;
		}

		return false;
	}
	
	private void Update()
	{
		if (vehicle == null)
			return;
		
		carPosition = vehicle.transform.position;
		carPosition.y	= 0;				// Removing height from this vector so it doesn't mess up with the height or terrain
		
		distance = Vector3.Distance(carPosition, areaPosition);
		angle = Vector3.Angle(vehicle.transform.forward, parkingAreaCenter.forward);
		
		distanceAcc = Mathf.Clamp((int)(a * distance + b),0,100);
		angleAcc = Mathf.Clamp((int)(aa * angle + bb),0,100);
		// Example: at 1 m and 8°, distanceAcc = (int)90.9 = 90 and angleAcc = (int)45.45 = 45, so
		// totalAcc = 45.
		totalAcc = Mathf.Clamp(distanceAcc - angleAcc,0,100);
	}

	private void LateUpdate()
	{
		if (!canPark) return;
		
		// Above 25 the bar is shown; above 75, a mostly stopped vehicle with no gas ends the game,
		// and gameEnd makes sure GameOver is called only once.
		if (totalAcc>25)
		{
			GUIController.instance.UpdateProgressBar (totalAcc/100f, vehicle.speed, (TouchSteering.instance.gasValue > 0));
			
			if (totalAcc>75 && !gameEnd && vehicle.MostlyStopped() && TouchSteering.instance.gasValue == 0)
			{
				gameEnd = true;
				GameManager.instance.GameOver(true);
			}
		}
		else
		{
			GUIController.instance.DisableProgressBar();					// Hide accuracy progress bar
		}
	}
	
	public enum ParkingAreaTypes
	{
		particles, ghosts
	};
}
