// Stand-in for the Unity engine: Camera and its projection maths.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		SolidColor = 2,
		Depth = 3,
		Nothing = 4
	}

	public enum RenderingPath
	{
		UsePlayerSettings = -1,
		VertexLit = 0,
		Forward = 1,
		DeferredLighting = 2
	}

	// Viewport space: (0,0) bottom-left to (1,1) top-right of the camera's rect; screen space: pixels
	// from the bottom-left of the screen; z: distance in front of the camera, along its forward axis.
	public sealed class Camera : Behaviour
	{
		float explicitAspect = -1f;

		public float fieldOfView { get; set; } = 60f;

		public float nearClipPlane { get; set; } = 0.3f;

		public float farClipPlane { get; set; } = 1000f;

		public bool orthographic { get; set; }

		public float orthographicSize { get; set; } = 5f;

		public float depth { get; set; }

		public int cullingMask { get; set; } = -1;

		public Color backgroundColor { get; set; } = new Color(0.192f, 0.302f, 0.475f, 0.02f);

		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;

		public RenderingPath renderingPath { get; set; } = RenderingPath.UsePlayerSettings;

		// Normalized part of the screen the camera draws to.
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

		/// <summary>
		/// Read-only here, unlike Unity, where pixelRect can also be set. The pixels always follow
		/// rect times the current Screen size. For example, rect (0, 0, 0.5, 1) on a 1920 by 1080
		/// screen gives 960 by 1080.
		/// </summary>
		public Rect pixelRect
		{
			get
			{
				Rect r = rect;
				return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height);
			}
		}

		public int pixelWidth
		{
			get { return (int)pixelRect.width; }
		}

		public int pixelHeight
		{
			get { return (int)pixelRect.height; }
		}

		// Width over height of the pixel rect unless set.
		public float aspect
		{
			get
			{
				if (explicitAspect > 0f)
				{
					return explicitAspect;
				}
				Rect p = pixelRect;
				return p.height > 0f ? p.width / p.height : 1f;
			}
			// Unlike Unity, this stub has no ResetAspect. Setting zero or less is the only way
			// back to the pixel rect's ratio. Any positive value holds until the next set.
			set { explicitAspect = value; }
		}

		// The first enabled camera tagged MainCamera.
		public static Camera main
		{
			get
			{
				foreach (Camera c in Running())
				{
					if (c.CompareTag("MainCamera"))
					{
						return c;
					}
				}
				return null;
			}
		}

		internal static List<Camera> Running()
		{
			List<Camera> list = new List<Camera>();
			foreach (Object o in Engine.FindLive(typeof(Camera), false))
			{
				Camera c = (Camera)o;
				if (c.IsRunning)
				{
					list.Add(c);
				}
			}
			return list;
		}

		// Half the view's height and width at distance 1 (perspective) or in all (orthographic).
		float HalfHeight
		{
			get { return orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Math.PI / 360.0); }
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float halfH = HalfHeight;
			float halfW = halfH * aspect;
			if (!orthographic)
			{
				halfH *= local.z;
				halfW *= local.z;
			}
			return new Vector3(0.5f + 0.5f * local.x / halfW, 0.5f + 0.5f * local.y / halfH, local.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float halfH = HalfHeight;
			float halfW = halfH * aspect;
			if (!orthographic)
			{
				halfH *= position.z;
				halfW *= position.z;
			}
			Vector3 local = new Vector3((position.x - 0.5f) * 2f * halfW, (position.y - 0.5f) * 2f * halfH, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return ViewportToScreenPoint(WorldToViewportPoint(position));
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(ScreenToViewportPoint(position));
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3((position.x - p.x) / p.width, (position.y - p.y) / p.height, position.z);
		}

		// From the near plane, away from the camera (along its forward axis when orthographic).
		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 direction = orthographic ? transform.forward : origin - transform.position;
			return new Ray(origin, direction);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return ViewportPointToRay(ScreenToViewportPoint(position));
		}

		// Whether a world box on the given layer is in this camera's view.
		internal bool Sees(Bounds b, int layer)
		{
			if ((cullingMask & (1 << layer)) == 0)
			{
				return false;
			}
			Vector3 min = b.min;
			Vector3 max = b.max;
			float x0 = float.MaxValue, y0 = float.MaxValue, z0 = float.MaxValue;
			float x1 = float.MinValue, y1 = float.MinValue, z1 = float.MinValue;
			for (int i = 0; i < 8; i++)
			{
				Vector3 corner = new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z);
				Vector3 v = WorldToViewportPoint(corner);
				z0 = Math.Min(z0, v.z);
				z1 = Math.Max(z1, v.z);
				if (v.z <= 0f && !orthographic)
				{
					continue;
				}
				x0 = Math.Min(x0, v.x);
				x1 = Math.Max(x1, v.x);
				y0 = Math.Min(y0, v.y);
				y1 = Math.Max(y1, v.y);
			}
			if (z1 < nearClipPlane || z0 > farClipPlane)
			{
				return false;
			}
			return x1 >= 0f && x0 <= 1f && y1 >= 0f && y0 <= 1f;
		}
	}

	public sealed partial class GameObject
	{
		public Camera camera
		{
			get { return GetComponent<Camera>(); }
		}
	}

	public partial class Component
	{
		public Camera camera
		{
			get { return GetComponent<Camera>(); }
		}
	}
}
