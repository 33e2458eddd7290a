/*
 * Spawns the vehicle prefab picked by GameManager's selectedCar at the spawn point, stores it as
 * currentVehicle, and sets the main camera's follow script to track it. It then copies the
 * distance, height, height ratio and top offset from the vehicle's BoatCamera or CarCameras into
 * that follow script. If that component is missing, it keeps the defaults and logs a warning. For
 * cars it also adds a CarMain component to this object.
 */
using UnityEngine;

public class VehicleManager : SingletonBehaviour<VehicleManager> 
{
	public enum VehicleTypes
	{
		cars, boats
	};
	public VehicleTypes vehicleType;
	public GameObject[] vehiclePrefabs;
	public BaseVehicle currentVehicle;
	
	public Transform spawnPoint;
	
	private CamSmoothFollow playerCamera;
	
	/// <summary>
	/// Runs in Awake so that currentVehicle is already set when ParkingArea's Start reads it.
	/// </summary>
	void Awake () 
	{
		if (spawnPoint == null)
			spawnPoint = GameObject.FindGameObjectWithTag(TagManager.spawnArea).transform;
		
		playerCamera = Camera.main.GetComponent<CamSmoothFollow>();
				
		GameObject player = Instantiate(vehiclePrefabs[GameManager.instance.selectedCar], spawnPoint.position, spawnPoint.rotation) as GameObject;
		currentVehicle = player.GetComponent<BaseVehicle>();
				
		playerCamera.target = player.transform;

		if (vehicleType == VehicleTypes.boats)
		{
			BoatCamera boatCamera = player.GetComponent<BoatCamera>();
			
			if (boatCamera != null)
			{
				playerCamera.distance = boatCamera.distance;
				playerCamera.height = boatCamera.height;
				playerCamera.targetHeightRatio = boatCamera.heightRatio;
				playerCamera.topCameraOffset = boatCamera.topCameraOffset;
			}
			else
				Debug.LogWarning("Missing boat camera script, leaving default setup");		
		}

		if (vehicleType == VehicleTypes.cars)
		{
			gameObject.AddComponent<CarMain>();
			
			CarCameras carCameras = player.GetComponent<CarCameras>();	
			
			if (carCameras != null)
			{
				playerCamera.distance = carCameras.viewDistance;
				playerCamera.height = carCameras.viewHeight;
				playerCamera.targetHeightRatio = carCameras.targetHeightRatio;
				playerCamera.topCameraOffset = carCameras.topCameraOffset;
			}
			else
				Debug.LogWarning("Missing car camera script, leaving default setup");
		}
	}
}
