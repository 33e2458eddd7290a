using UnityEngine;

public class Bobbing : MonoBehaviour {

	float elapsed = 0;
	public float bob = 0.1f;
	public float bobFrequency = 0.2f;
	
	float seaLevel;
	Vector3 position;
	
	// Use this for initialization
	void Start () {
		seaLevel = transform.position.y;
	}
	
	// Update is called once per frame
	void Update () {
		// A small random jitter each frame keeps several bobbers out of step.
		elapsed += Time.deltaTime + Random.Range(0,0.009f);
		position = transform.position;
		// Moves ±bob around the start height. At 0.2 Hz one cycle takes 5 s.
		position.y = seaLevel + bob * Mathf.Sin(elapsed * bobFrequency * Mathf.PI * 2);
		transform.position = position;
	}
}
