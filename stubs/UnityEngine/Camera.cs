// Stand-in for UnityEngine's Camera: a perspective camera over the Screen, with its point conversions.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60, nearClipPlane = 0.3f;
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }
		public float aspect { get { return (float)pixelWidth / pixelHeight; } }

		public static Camera main
		{
			get
			{
				foreach (Camera c in FindObjectsOfType(typeof(Camera)))
					if (c.enabled && c.gameObject.tag == "MainCamera")
						return c;
				return null;
			}
		}

		// Half the view's height at distance 1.
		float Tan { get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }

		// Viewport x, y in 0..1, z the distance along the camera's forward.
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float h = Tan * v.z;
			return transform.position + transform.rotation * new Vector3((v.x * 2 - 1) * h * aspect, (v.y * 2 - 1) * h, v.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float h = Tan * l.z;
			return new Vector3((l.x / (h * aspect) + 1) / 2 * pixelWidth, (l.y / h + 1) / 2 * pixelHeight, l.z);
		}

		public Ray ScreenPointToRay(Vector3 s)
		{
			return new Ray(transform.position, ViewportToWorldPoint(new Vector3(s.x / pixelWidth, s.y / pixelHeight, nearClipPlane)) - transform.position);
		}
	}
}
