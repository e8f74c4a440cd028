// Stand-in for the Unity engine: GUIText, GUITexture and TextMesh, which keep what they show and where.
using System;

namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft = 0,
		UpperCenter = 1,
		UpperRight = 2,
		MiddleLeft = 3,
		MiddleCenter = 4,
		MiddleRight = 5,
		LowerLeft = 6,
		LowerCenter = 7,
		LowerRight = 8
	}

	// Placed by its transform's position in viewport space (x, y from 0 to 1), z orders the elements.
	public class GUIElement : Behaviour
	{
	}

	public sealed class GUIText : GUIElement
	{
		Material mat;

		public string text { get; set; } = "";

		public TextAnchor anchor { get; set; }

		// Pixels added to the position.
		public Vector2 pixelOffset { get; set; }

		// This text's own material; its colour is the text's colour.
		public Material material
		{
			get
			{
				if (mat == null)
				{
					mat = new Material(Shader.Find("GUI/Text Shader"));
					mat.name = "Font Material";
				}
				return mat;
			}
			set { mat = value; }
		}

		internal override void CopyFrom(Component source, Cloner cloner)
		{
			base.CopyFrom(source, cloner);
			Material m = ((GUIText)source).mat;
			mat = m == null ? null : new Material(m);
		}
	}

	public sealed class GUITexture : GUIElement
	{
		public Texture texture { get; set; }

		// Drawn at twice this colour, so half grey shows the texture as it is.
		public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);

		// Pixels around the position: where the texture's corners go.
		public Rect pixelInset { get; set; }
	}

	[RequireComponent(typeof(MeshRenderer))]
	public sealed class TextMesh : Component
	{
		public string text { get; set; } = "";

		// World units per tenth of a font pixel.
		public float characterSize { get; set; } = 1f;

		// Pixels per line; 0 uses the font's own size.
		public int fontSize { get; set; }

		public float lineSpacing { get; set; } = 1f;

		public TextAnchor anchor { get; set; }

		// The text's box in local space: each character half the font size wide, each line the
		// font size high (16 pixels for the default font), scaled by characterSize / 10.
		internal Bounds LocalBounds()
		{
			string t = text ?? "";
			if (t.Length == 0)
			{
				return new Bounds();
			}
			string[] lines = t.Split('\n');
			int longest = 0;
			foreach (string l in lines)
			{
				longest = Math.Max(longest, l.Length);
			}
			// Empty rows at either end make no glyphs: the box spans the rows from the first to the
			// last that hold characters.
			int first = 0;
			int last = lines.Length - 1;
			while (first < last && lines[first].Length == 0)
			{
				first++;
			}
			while (last > first && lines[last].Length == 0)
			{
				last--;
			}
			if (lines[first].Length == 0)
			{
				return new Bounds();
			}
			float pixels = fontSize > 0 ? fontSize : 16f;
			float unit = characterSize * 0.1f;
			float w = longest * pixels * 0.5f * unit;
			float row = pixels * lineSpacing * unit;
			float h = lines.Length * row;
			int a = (int)anchor;
			float left = a % 3 == 0 ? 0f : a % 3 == 1 ? -w / 2f : -w;
			float top = a / 3 == 0 ? 0f : a / 3 == 1 ? h / 2f : h;
			float glyphs = (last - first + 1) * row;
			return new Bounds(new Vector3(left + w / 2f, top - first * row - glyphs / 2f, 0f), new Vector3(w, glyphs, 0f));
		}
	}

	public sealed partial class GameObject
	{
		public GUIText guiText
		{
			get { return GetComponent<GUIText>(); }
		}

		public GUITexture guiTexture
		{
			get { return GetComponent<GUITexture>(); }
		}
	}

	public partial class Component
	{
		public GUIText guiText
		{
			get { return GetComponent<GUIText>(); }
		}

		public GUITexture guiTexture
		{
			get { return GetComponent<GUITexture>(); }
		}
	}
}
