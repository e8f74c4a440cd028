// Stand-in for the Unity engine: Mesh and MeshFilter.
using System;

namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		Vector3[] verts = new Vector3[0];
		Vector2[] uvs = new Vector2[0];
		int[] tris = new int[0];
		Color[] cols = new Color[0];
		Vector3[] norms = new Vector3[0];
		Bounds box;

		// The filter this mesh was copied for (MeshFilter.mesh), null for a shared one.
		internal MeshFilter instanceOwner;

		public Mesh()
		{
		}

		internal Mesh(Mesh source)
		{
			name = source.name;
			verts = source.vertices;
			uvs = source.uv;
			tris = source.triangles;
			cols = source.colors;
			norms = source.normals;
			box = source.box;
		}

		public Vector3[] vertices
		{
			get { return (Vector3[])verts.Clone(); }
			set { verts = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
		}

		public Vector2[] uv
		{
			get { return (Vector2[])uvs.Clone(); }
			set { uvs = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
		}

		public Color[] colors
		{
			get { return (Color[])cols.Clone(); }
			set { cols = value == null ? new Color[0] : (Color[])value.Clone(); }
		}

		public Vector3[] normals
		{
			get { return (Vector3[])norms.Clone(); }
			set { norms = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
		}

		// Setting the triangles recalculates the bounds.
		public int[] triangles
		{
			get { return (int[])tris.Clone(); }
			set
			{
				int[] t = value == null ? new int[0] : (int[])value.Clone();
				// Only the index range is tested here; Unity also rejects, with an error, a count
				// that is not a multiple of three.
				foreach (int i in t)
				{
					if (i < 0 || i >= verts.Length)
					{
						Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices.");
						return;
					}
				}
				tris = t;
				RecalculateBounds();
			}
		}

		public Bounds bounds
		{
			get { return box; }
			set { box = value; }
		}

		public void Clear()
		{
			verts = new Vector3[0];
			uvs = new Vector2[0];
			tris = new int[0];
			cols = new Color[0];
			norms = new Vector3[0];
			box = new Bounds();
		}

		public void RecalculateBounds()
		{
			if (verts.Length == 0)
			{
				box = new Bounds();
				return;
			}
			Bounds b = new Bounds(verts[0], Vector3.zero);
			foreach (Vector3 v in verts)
			{
				b.Encapsulate(v);
			}
			box = b;
		}
	}

	public sealed class MeshFilter : Component
	{
		Mesh shared;

		public Mesh sharedMesh
		{
			get { return shared; }
			set { shared = value; }
		}

		// This filter's own mesh: a new one when there is none, a copy of a shared one the first time.
		public Mesh mesh
		{
			get
			{
				if (shared == null)
				{
					shared = new Mesh();
					shared.instanceOwner = this;
				}
				else if (shared.instanceOwner != this)
				{
					Mesh copy = new Mesh(shared);
					copy.name = shared.name + " Instance";
					copy.instanceOwner = this;
					shared = copy;
				}
				return shared;
			}
			set { shared = value; }
		}
	}
}
