// Stand-in for UnityEngine's Transform: local position, rotation and scale under a parent, world conversions, children by name.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		internal Transform p;
		internal List<Transform> kids = new List<Transform>();

		// Keeps the world position, rotation and scale, as Unity does.
		public Transform parent
		{
			get { return p; }
			set
			{
				Vector3 pos = position, s = lossyScale;
				Quaternion r = rotation;
				Link(value);
				position = pos;
				rotation = r;
				localScale = p == null ? s : Div(s, p.lossyScale);
				if (p != null && p.gameObject.asset)
					Engine.Prefab(gameObject);
				Engine.Refresh(gameObject);
			}
		}

		internal void Link(Transform to)
		{
			if (p != null)
				p.kids.Remove(this);
			p = to;
			if (to != null)
				to.kids.Add(this);
		}

		public Transform root { get { return p == null ? this : p.root; } }
		public Vector3 position
		{
			get { return p == null ? localPosition : p.TransformPoint(localPosition); }
			set { localPosition = p == null ? value : p.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return p == null ? localRotation : p.rotation * localRotation; }
			set { localRotation = p == null ? value : Quaternion.Inverse(p.rotation) * value; }
		}
		public Vector3 lossyScale { get { return p == null ? localScale : Vector3.Scale(p.lossyScale, localScale); } }
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		/// <summary>
		/// Built from the world position, rotation and lossy scale, so skew from a rotated,
		/// non-uniformly scaled parent is lost, whereas Unity multiplies the parent matrices.
		/// </summary>
		public Matrix4x4 localToWorldMatrix { get { return Matrix4x4.TRS(position, rotation, lossyScale); } }

		public Vector3 TransformPoint(Vector3 v)
		{
			v = localPosition + localRotation * Vector3.Scale(localScale, v);
			return p == null ? v : p.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 v)
		{
			if (p != null)
				v = p.InverseTransformPoint(v);
			return Div(Quaternion.Inverse(localRotation) * (v - localPosition), localScale);
		}
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
		static Vector3 Div(Vector3 a, Vector3 b) { return new Vector3(a.x / b.x, a.y / b.y, a.z / b.z); }

		public void LookAt(Vector3 worldPosition, Vector3 worldUp) { rotation = Quaternion.LookRotation(worldPosition - position, worldUp); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void Rotate(float x, float y, float z) { localRotation = localRotation * Quaternion.Euler(x, y, z); }

		public Transform GetChild(int index) { return kids[index]; }
		// A path of child names separated by '/'; inactive children are found too.
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string n in name.Split('/'))
				if ((t = t.kids.Find(k => k.name == n)) == null)
					return null;
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }
		public IEnumerator GetEnumerator() { return kids.ToArray().GetEnumerator(); }
	}
}
