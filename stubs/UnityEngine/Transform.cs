// Stand-in for the Unity engine (Transform, RectTransform, Rect): local position/rotation/scale with the world values worked out through the parent chain.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		Vector3 localPos = new Vector3(0f, 0f, 0f);
		Quaternion localRot = new Quaternion(0f, 0f, 0f, 1f);
		Vector3 localScl = new Vector3(1f, 1f, 1f);
		Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();

		internal Transform() { }

		// takes the place of another Transform of the same object (Transform -> RectTransform)
		internal void CopyFrom(Transform old)
		{
			localPos = old.localPos; localRot = old.localRot; localScl = old.localScl;
			parentT = old.parentT;
			if (parentT != null)
				parentT.children[parentT.children.IndexOf(old)] = this;
			children.AddRange(old.children);
			foreach (Transform c in children)
				c.parentT = this;
			old.children.Clear();
			old.parentT = null;
		}

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }
		public Vector3 position
		{
			get { return parentT == null ? localPos : parentT.TransformPoint(localPos); }
			set { localPos = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parentT == null ? localRot : Mul(parentT.rotation, localRot); }
			set { localRot = parentT == null ? value : Mul(Inv(parentT.rotation), value); }
		}
		public Vector3 eulerAngles { get { return ToEuler(rotation); } set { rotation = FromEuler(value); } }
		public Vector3 lossyScale
		{
			get
			{
				if (parentT == null)
					return localScl;
				// Scales multiply axis by axis up the chain and ignore any parent rotation; Unity
				// derives lossyScale from the world matrix, so under a rotated, non-uniformly
				// scaled parent the two differ.
				Vector3 p = parentT.lossyScale;
				return new Vector3(p.x * localScl.x, p.y * localScl.y, p.z * localScl.z);
			}
		}

		public Transform parent { get { return parentT; } set { SetParent(value, true); } }
		public Transform root { get { Transform t = this; while (t.parentT != null) t = t.parentT; return t; } }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
		public void SetAsLastSibling()
		{
			// A root object keeps its place here; in Unity, SetAsLastSibling on a root moves it to
			// the end of the scene's root list.
			if (parentT == null)
				return;
			parentT.children.Remove(this);
			parentT.children.Add(this);
		}

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, parentT))
				return;
			for (Transform t = p; t != null; t = t.parentT)
				if (t == this)
					return;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			bool wasActive = gameObject.activeInHierarchy;
			// DontDestroyOnLoad is the root's: a child taken out of a kept tree stays kept
			gameObject.dontDestroy = p == null && root.gameObject.dontDestroy;
			if (parentT != null)
				parentT.children.Remove(this);
			parentT = p;
			if (p != null)
				p.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = p == null ? new Vector3(1f, 1f, 1f) : p.lossyScale;
				localScl = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			if (wasActive != gameObject.activeInHierarchy)
				World.ActiveChanged(gameObject, !wasActive);
		}

		// Find: a child by name, or a path of names ("a/b"), inactive ones too
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				t = t.children.FirstOrDefault(c => !c.destroyed && c.name == part);
				if (t == null)
					return null;
			}
			return t;
		}

		public void Translate(Vector3 translation)
		{
			position = position + Rotate(rotation, translation);
		}
		public void Rotate(Vector3 eulers)
		{
			localRot = Mul(localRot, FromEuler(eulers));
		}
		public void LookAt(Vector3 worldPosition)
		{
			Vector3 d = worldPosition - position;
			if (d.x == 0f && d.y == 0f && d.z == 0f)
				return;
			rotation = LookRotation(d, new Vector3(0f, 1f, 0f));
		}

		internal Vector3 TransformPoint(Vector3 p)
		{
			Vector3 s = new Vector3(p.x * localScl.x, p.y * localScl.y, p.z * localScl.z);
			Vector3 q = Rotate(localRot, s) + localPos;
			return parentT == null ? q : parentT.TransformPoint(q);
		}
		internal Vector3 InverseTransformPoint(Vector3 w)
		{
			Vector3 q = parentT == null ? w : parentT.InverseTransformPoint(w);
			Vector3 r = Rotate(Inv(localRot), q - localPos);
			return new Vector3(Div(r.x, localScl.x), Div(r.y, localScl.y), Div(r.z, localScl.z));
		}

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		// quaternion arithmetic, on the x/y/z/w fields
		internal static Quaternion Mul(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}
		internal static Quaternion Inv(Quaternion q)
		{
			float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
			if (n == 0f)
				return new Quaternion(0f, 0f, 0f, 1f);
			return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
		}
		internal static Vector3 Rotate(Quaternion q, Vector3 v)
		{
			Quaternion r = Mul(Mul(q, new Quaternion(v.x, v.y, v.z, 0f)), Inv(q));
			return new Vector3(r.x, r.y, r.z);
		}
		// Unity's order: z, then x, then y
		internal static Quaternion FromEuler(Vector3 e)
		{
			const float d2r = (float)(Math.PI / 180.0);
			Quaternion qx = new Quaternion((float)Math.Sin(e.x * d2r / 2), 0f, 0f, (float)Math.Cos(e.x * d2r / 2));
			Quaternion qy = new Quaternion(0f, (float)Math.Sin(e.y * d2r / 2), 0f, (float)Math.Cos(e.y * d2r / 2));
			Quaternion qz = new Quaternion(0f, 0f, (float)Math.Sin(e.z * d2r / 2), (float)Math.Cos(e.z * d2r / 2));
			return Mul(Mul(qy, qx), qz);
		}
		internal static Vector3 ToEuler(Quaternion q)
		{
			const double r2d = 180.0 / Math.PI;
			double sx = 2 * (q.w * q.x - q.y * q.z);
			sx = Math.Max(-1, Math.Min(1, sx));
			double x = Math.Asin(sx);
			double y = Math.Atan2(2 * (q.w * q.y + q.x * q.z), 1 - 2 * (q.x * q.x + q.y * q.y));
			double z = Math.Atan2(2 * (q.w * q.z + q.x * q.y), 1 - 2 * (q.x * q.x + q.z * q.z));
			return new Vector3(Deg(x * r2d), Deg(y * r2d), Deg(z * r2d));
		}
		static float Deg(double a) { a %= 360; if (a < 0) a += 360; return (float)a; }
		static Quaternion LookRotation(Vector3 f, Vector3 up)
		{
			f = Norm(f);
			Vector3 r = Norm(Cross(up, f));
			if (r.x == 0f && r.y == 0f && r.z == 0f)
				r = new Vector3(1f, 0f, 0f);
			Vector3 u = Cross(f, r);
			// rotation matrix with columns r, u, f
			double m00 = r.x, m01 = u.x, m02 = f.x, m10 = r.y, m11 = u.y, m12 = f.y, m20 = r.z, m21 = u.z, m22 = f.z;
			double tr = m00 + m11 + m22, w, x, y, z;
			if (tr > 0) { double s = Math.Sqrt(tr + 1) * 2; w = s / 4; x = (m21 - m12) / s; y = (m02 - m20) / s; z = (m10 - m01) / s; }
			else if (m00 > m11 && m00 > m22) { double s = Math.Sqrt(1 + m00 - m11 - m22) * 2; w = (m21 - m12) / s; x = s / 4; y = (m01 + m10) / s; z = (m02 + m20) / s; }
			else if (m11 > m22) { double s = Math.Sqrt(1 + m11 - m00 - m22) * 2; w = (m02 - m20) / s; x = (m01 + m10) / s; y = s / 4; z = (m12 + m21) / s; }
			else { double s = Math.Sqrt(1 + m22 - m00 - m11) * 2; w = (m10 - m01) / s; x = (m02 + m20) / s; y = (m12 + m21) / s; z = s / 4; }
			return new Quaternion((float)x, (float)y, (float)z, (float)w);
		}
		static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
		static Vector3 Norm(Vector3 v)
		{
			float m = (float)Math.Sqrt(v.x * v.x + v.y * v.y + v.z * v.z);
			return m == 0f ? new Vector3(0f, 0f, 0f) : new Vector3(v.x / m, v.y / m, v.z / m);
		}
	}

	public sealed class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; }
		/// <summary>
		/// The rect is centred and sized by sizeDelta alone, as if the pivot were the middle and
		/// the anchors met at one point, while Unity's rect also depends on anchors and pivot;
		/// sizeDelta (100, 40) gives x -50, y -20, width 100, height 40.
		/// </summary>
		public Rect rect { get { return new Rect(-sizeDelta.x / 2f, -sizeDelta.y / 2f, sizeDelta.x, sizeDelta.y); } }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public Vector2 size { get { return new Vector2(width, height); } }
	}
}
