/*
 * Shows a car's star total and, when pressed, records that car as selected and opens choose mode.
 */
using UnityEngine;
using System.Linq;

public class SelectCarButton : MonoBehaviour {
	public int carIndex;
	public UILabel stars;

	void OnEnable()
	{
		// Skips edit mode and a GameManager that is not ready yet, then sums this car's per-level
		// stars against 30.
		if(Application.isPlaying && SingletonBehaviour<GameManager>.instance.everythingSet)
			stars.text = SingletonBehaviour<GameManager>.instance.levelStars[carIndex].Sum()+"/30";
	}

	void OnPress(bool pressed)
	{
		if(pressed)
		{
			SingletonBehaviour<GameManager>.instance.selectedCar = carIndex;
			SingletonBehaviour<GUIController>.instance.EnterChooseMode();
		}
	}
}
