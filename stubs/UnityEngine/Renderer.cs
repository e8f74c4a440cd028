// Stand-in for the Unity engine: Renderer and its kinds (mesh, skinned mesh, particles).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		bool isEnabled = true;
		Material[] mats = new Material[0];

		public bool enabled
		{
			get { return isEnabled; }
			set { isEnabled = value; }
		}

		public bool castShadows { get; set; } = true;

		public bool receiveShadows { get; set; } = true;

		public Material sharedMaterial
		{
			get { return mats.Length > 0 ? mats[0] : null; }
			set
			{
				if (mats.Length == 0)
				{
					mats = new Material[1];
				}
				mats[0] = value;
			}
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])mats.Clone(); }
			set { mats = value == null ? new Material[0] : (Material[])value.Clone(); }
		}

		// The first material, copied for this renderer alone the first time it is asked for.
		public Material material
		{
			get { return mats.Length > 0 ? Instance(0) : null; }
			set { sharedMaterial = value; }
		}

		// A copy of the array of this renderer's own material copies.
		public Material[] materials
		{
			get
			{
				for (int i = 0; i < mats.Length; i++)
				{
					Instance(i);
				}
				return (Material[])mats.Clone();
			}
			set { sharedMaterials = value; }
		}

		Material Instance(int index)
		{
			Material m = mats[index];
			if (m != null && m.instanceOwner != this)
			{
				Material copy = new Material(m);
				copy.name = m.name + " (Instance)";
				copy.instanceOwner = this;
				mats[index] = copy;
				m = copy;
			}
			return m;
		}

		// World-space box around what is drawn.
		public Bounds bounds
		{
			get
			{
				Bounds local;
				if (LocalBounds(out local))
				{
					return WorldBounds(transform, local);
				}
				return new Bounds(transform.position, Vector3.zero);
			}
		}

		internal virtual bool LocalBounds(out Bounds local)
		{
			local = new Bounds();
			return false;
		}

		internal static Bounds WorldBounds(Transform t, Bounds local)
		{
			Vector3 min = local.min;
			Vector3 max = local.max;
			Bounds world = new Bounds(t.TransformPoint(min), Vector3.zero);
			for (int i = 1; i < 8; i++)
			{
				Vector3 corner = new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z);
				world.Encapsulate(t.TransformPoint(corner));
			}
			return world;
		}

		// Sends OnBecameVisible / OnBecameInvisible to the object's scripts when isVisible changes
		// (only for objects with a script that takes one of them).
		internal override void EngineUpdate()
		{
			bool receives = false;
			foreach (Component c in gameObject.components)
			{
				receives |= c is MonoBehaviour && TakesVisibility(c.GetType());
			}
			if (receives && isVisible != wasVisible)
			{
				wasVisible = !wasVisible;
				Messages.Send(gameObject, wasVisible ? "OnBecameVisible" : "OnBecameInvisible", null);
			}
		}

		bool wasVisible;
		static Dictionary<Type, bool> visibilityReceivers = new Dictionary<Type, bool>();

		static bool TakesVisibility(Type type)
		{
			bool takes;
			if (!visibilityReceivers.TryGetValue(type, out takes))
			{
				takes = Messages.Find(type, "OnBecameVisible") != null || Messages.Find(type, "OnBecameInvisible") != null;
				visibilityReceivers[type] = takes;
			}
			return takes;
		}

		// True when an enabled camera that draws this layer has the bounds in its view.
		public bool isVisible
		{
			get
			{
				if (!isEnabled || !IsRunning)
				{
					return false;
				}
				Bounds b = bounds;
				foreach (Camera c in Camera.Running())
				{
					if (c.Sees(b, gameObject.layer))
					{
						return true;
					}
				}
				return false;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
		internal override bool LocalBounds(out Bounds local)
		{
			TextMesh text = GetComponent<TextMesh>();
			if (text != null)
			{
				local = text.LocalBounds();
				return true;
			}
			MeshFilter filter = GetComponent<MeshFilter>();
			if (filter != null && filter.sharedMesh != null)
			{
				local = filter.sharedMesh.bounds;
				return true;
			}
			local = new Bounds();
			return false;
		}
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }

		internal override bool LocalBounds(out Bounds local)
		{
			local = sharedMesh != null ? sharedMesh.bounds : new Bounds();
			return sharedMesh != null;
		}
	}

	/// <summary>
	/// Adds nothing to Renderer here, so LocalBounds gives false. Its bounds is then a zero-size
	/// box at the transform's position, and isVisible tests only that point. In Unity the bounds
	/// cover the drawn particles.
	/// </summary>
	public class ParticleRenderer : Renderer
	{
	}

	public sealed partial class GameObject
	{
		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}
	}

	public partial class Component
	{
		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}
	}
}
