/*
 * Bobs the object around its starting height along a sine wave, starting at a random phase.
 */
using UnityEngine;

public class UpDownBehaviour : MonoBehaviour {

    private float angle;
    private float posY;
    public float speed = 100f;
    public float height = 1f;

	// Use this for initialization
	void Start () {
        posY = transform.position.y;
        angle = Random.Range(0, 360);
	}
	
	// Update is called once per frame
	void LateUpdate () {
        // The angle is in degrees, so with speed 100 one cycle takes 3.6 seconds.
        angle += speed * Time.deltaTime;

        if (angle > 360)
        {
            angle -= 360f;
        }

        var newY = posY + height * Mathf.Sin(angle * Mathf.PI / 180f);
        transform.position = new Vector3(transform.position.x, newY, transform.position.z);
	}
}
