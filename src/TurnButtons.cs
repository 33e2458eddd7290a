/*
 * Keeps a turn flag set on TouchSteering for as long as the button is held.
 */
using UnityEngine;

public class TurnButtons : MonoBehaviour {
	public TurnDirections turnDirection;

	public enum TurnDirections
	{
		left,
		right
	}

	void OnPress(bool pressed)
	{
		// A release passes false, which clears the flag.
		switch(turnDirection)
		{
			case TurnDirections.left:
				SingletonBehaviour<TouchSteering>.instance.turnLeft = pressed;
				break;
			case TurnDirections.right:
				SingletonBehaviour<TouchSteering>.instance.turnRight = pressed;
				break;

		}
	}
}
