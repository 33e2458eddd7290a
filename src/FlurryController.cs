/*
 * Component whose only method, Awake, is empty, so it does nothing.
 */
using UnityEngine;

public class FlurryController : MonoBehaviour {

	void Awake () {
	}
	
}
