/*
 * Maps a press on one camera button to a call on the shared TouchSteering instance, with the
 * button field on each object choosing which call.
 */
using UnityEngine;

public class CameraButtons : MonoBehaviour {
	public CameraButtonTypes button;

	public enum CameraButtonTypes
	{
		turnLeft,
		turnRight,
		center,
		front,
		auto
	}

	void OnPress(bool pressed)
	{
		// The turn buttons pass on both the press and the release state, while the other buttons
		// act only on the press.
		switch(button)
		{
			case CameraButtonTypes.turnLeft:
				SingletonBehaviour<TouchSteering>.instance.TurnCameraLeft(pressed);
				break;
			case CameraButtonTypes.turnRight:
				SingletonBehaviour<TouchSteering>.instance.TurnCameraRight(pressed);
				break;
			default:
				break;
		}
		if(pressed)
		{
			switch(button)
			{
				case CameraButtonTypes.center:
					SingletonBehaviour<TouchSteering>.instance.TopCamera();
					break;
				case CameraButtonTypes.front:
					SingletonBehaviour<TouchSteering>.instance.CarFrontCamera();
					break;
				case CameraButtonTypes.auto:
					SingletonBehaviour<TouchSteering>.instance.TurnCameraAuto();
					break;
				default:
					break;
			}
		}
	}
}
