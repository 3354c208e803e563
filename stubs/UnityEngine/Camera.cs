// Stand-in for UnityEngine's Camera: settings kept as given, and the projections between world,
// viewport (0..1 within the camera's rect) and screen (pixels of Screen.width x Screen.height) done
// from the camera's transform with plain perspective or orthographic math. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		float m_FieldOfView = 60F;
		float m_NearClipPlane = 0.3F;
		float m_OrthographicSize = 5F;
		bool m_Orthographic;
		float m_Aspect;
		bool m_AspectSet;
		float m_Depth;
		int m_CullingMask = -1;
		Rect m_Rect = new Rect(0F, 0F, 1F, 1F);

		// The first enabled camera tagged MainCamera, else the first enabled camera.
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (Camera cam in Object.FindObjectsOfType<Camera>())
				{
					if (cam == null || !cam.enabled)
						continue;
					if (cam.gameObject.tag == "MainCamera")
						return cam;
					if (first == null)
						first = cam;
				}
				return first;
			}
		}

		// The enabled cameras, lowest depth first.
		public static Camera[] allCameras
		{
			get
			{
				List<Camera> cameras = new List<Camera>();
				foreach (Camera cam in Object.FindObjectsOfType<Camera>())
					if (cam != null && cam.enabled)
						cameras.Add(cam);
				Camera[] sorted = cameras.ToArray();
				Array.Sort(sorted, (a, b) => a.m_Depth.CompareTo(b.m_Depth));
				return sorted;
			}
		}

		public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
		public float nearClipPlane { get { return m_NearClipPlane; } set { m_NearClipPlane = value; } }
		public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
		public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
		public bool isOrthoGraphic { get { return m_Orthographic; } set { m_Orthographic = value; } }
		public float depth { get { return m_Depth; } set { m_Depth = value; } }
		public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }
		public Rect rect { get { return m_Rect; } set { m_Rect = value; } }

		Rect pixelRect
		{
			get { return new Rect(m_Rect.x * Screen.width, m_Rect.y * Screen.height, m_Rect.width * Screen.width, m_Rect.height * Screen.height); }
		}

		// Width over height of the camera's part of the screen, unless set.
		public float aspect
		{
			get
			{
				if (m_AspectSet)
					return m_Aspect;
				Rect p = pixelRect;
				return p.height > 0F ? p.width / p.height : 1F;
			}
			set
			{
				m_Aspect = value;
				m_AspectSet = true;
			}
		}

		// Half the view's height and width at distance z in front of the camera.
		void HalfExtents(float z, out float halfWidth, out float halfHeight)
		{
			halfHeight = m_Orthographic ? m_OrthographicSize : z * Mathf.Tan(m_FieldOfView * 0.5F * Mathf.Deg2Rad);
			halfWidth = halfHeight * aspect;
		}

		// z is the distance in front of the camera.
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float hw, hh;
			HalfExtents(position.z, out hw, out hh);
			Vector3 local = new Vector3((position.x * 2F - 1F) * hw, (position.y * 2F - 1F) * hh, position.z);
			return transform.position + transform.rotation * local;
		}

		// z of the result is the distance in front of the camera.
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float hw, hh;
			HalfExtents(local.z, out hw, out hh);
			float vx = hw != 0F ? local.x / hw * 0.5F + 0.5F : 0.5F;
			float vy = hh != 0F ? local.y / hh * 0.5F + 0.5F : 0.5F;
			return new Vector3(vx, vy, local.z);
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect p = pixelRect;
			float vx = p.width != 0F ? (position.x - p.x) / p.width : 0F;
			float vy = p.height != 0F ? (position.y - p.y) / p.height : 0F;
			return new Vector3(vx, vy, position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return ViewportToScreenPoint(WorldToViewportPoint(position));
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(ScreenToViewportPoint(position));
		}

		// From the near plane, through the point, away from the camera.
		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, m_NearClipPlane));
			Vector3 direction = m_Orthographic ? transform.rotation * Vector3.forward : near - transform.position;
			return new Ray(near, direction);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return ViewportPointToRay(ScreenToViewportPoint(position));
		}
	}
}
