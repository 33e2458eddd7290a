/*
 * Keeps a HUD root in front of a camera. Start places it one unit ahead, refreshes each child
 * HudElementController, and then SetControllerPosition offsets it by PositionOffset along the
 * camera's right, up and forward axes, points its forward axis back at the camera and parents it
 * to the camera so it follows from then on.
 */
using UnityEngine;

[ExecuteInEditMode] 
[AddComponentMenu("GUI/GUIPositionController")]

public class GUIPositionController : MonoBehaviour
{
		
		public Camera guiCamera;
		
		public Vector3 PositionOffset = Vector3.zero;
		
		
		// Use this for initialization
		void Start ()
		{
				// Without an assigned camera, Camera.main is used.
				if (guiCamera == null)
						guiCamera = Camera.main;
				
				Vector3 v = guiCamera.transform.position;
				v += guiCamera.transform.forward;
				
				transform.position = v;
				
				HudElementController[] elements = GetComponentsInChildren<HudElementController> ();
				foreach (HudElementController element in elements) {
						element.UpdateElement ();
				}
				
				SetControllerPosition ();
		}

		// Update is called once per frame
		void Update ()
		{

		}
	
		public void SetControllerPosition ()
		{
				UpdateController ();
				transform.parent = guiCamera.transform;
		}
		
		public void UpdateController ()
		{
				if (guiCamera != null) {
						Vector3 v = guiCamera.transform.position;
						v += guiCamera.transform.forward;
						
						v += (PositionOffset.x * guiCamera.transform.right
								+ PositionOffset.y * guiCamera.transform.up
								+ PositionOffset.z * guiCamera.transform.forward);
						
						transform.position = v;
						// Looking at a point behind it along the camera's forward axis makes this
						// object's forward point back toward the camera, with the camera's up as
						// up.
						transform.LookAt (transform.position - guiCamera.transform.forward, guiCamera.transform.up);
				}
		}
}
