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
			BoatCamera playerCar = player.GetComponent<BoatCamera>();
			
			if (playerCar != null)
			{
				playerCamera.distance = playerCar.distance;
				playerCamera.height = playerCar.height;
				playerCamera.targetHeightRatio = playerCar.heightRatio;
				playerCamera.topCameraOffset = playerCar.topCameraOffset;
			}
			else
				Debug.LogWarning("Missing boat camera script, leaving default setup");		
		}

		if (vehicleType == VehicleTypes.cars)
		{
			gameObject.AddComponent<CarMain>();
			
			CarCameras playerCar = player.GetComponent<CarCameras>();	
			
			if (playerCar != null)
			{
				playerCamera.distance = playerCar.viewDistance;
				playerCamera.height = playerCar.viewHeight;
				playerCamera.targetHeightRatio = playerCar.targetHeightRatio;
				playerCamera.topCameraOffset = playerCar.topCameraOffset;
			}
			else
				Debug.LogWarning("Missing car camera script, leaving default setup");
		}
	}
}
