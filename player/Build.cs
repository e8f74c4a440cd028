// The start: small helpers the scene builders use to make the objects a scene would hold.
using System;
using UnityEngine;

public static class Build
{
	public static GameObject Obj(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent;
			go.transform.localPosition = Vector3.zero;
		}
		return go;
	}

	public static GameObject Obj(string name, Transform parent, Vector3 localPosition)
	{
		GameObject go = Obj(name, parent);
		go.transform.localPosition = localPosition;
		return go;
	}

	// A new object holding one component.
	public static T Make<T>(string name, Transform parent) where T : Component
	{
		return Obj(name, parent).AddComponent<T>();
	}

	public static Material Mat()
	{
		return new Material(Shader.Find("Diffuse"));
	}

	// A visible quad: mesh, renderer and its own material.
	public static MeshRenderer Quad(GameObject go)
	{
		MeshFilter filter = go.GetComponent<MeshFilter>() ?? go.AddComponent<MeshFilter>();
		filter.sharedMesh = new Mesh();
		MeshRenderer r = go.GetComponent<MeshRenderer>() ?? go.AddComponent<MeshRenderer>();
		r.sharedMaterials = new Material[] { Mat(), Mat(), Mat() };
		return r;
	}

	public static TextMesh Text(string name, Transform parent, string text)
	{
		TextMesh t = Make<TextMesh>(name, parent);
		t.text = text;
		t.renderer.sharedMaterial = Mat();
		return t;
	}

	// A clip of the given length: Unity gives a clip its length from its curves.
	public static AnimationClip Clip(string name, float length)
	{
		AnimationClip clip = new AnimationClip();
		clip.name = name;
		clip.SetCurve("", typeof(Transform), "m_Placeholder", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(length, 0f)));
		return clip;
	}

	public static Animation Anim(GameObject go, params AnimationClip[] clips)
	{
		Animation a = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
		a.playAutomatically = false;
		foreach (AnimationClip c in clips)
		{
			a.AddClip(c, c.name);
		}
		return a;
	}

	public static Texture2D Tex(string name)
	{
		Texture2D t = new Texture2D(4, 4);
		t.name = name;
		return t;
	}

	public static AudioClip Sound(string name)
	{
		return AudioClip.CreatePlaceholder(name, 1f);
	}

	public static AudioSource Source(GameObject go)
	{
		AudioSource s = go.AddComponent<AudioSource>();
		s.playOnAwake = false;
		return s;
	}

	// A body that scripts move and that gravity leaves alone.
	public static Rigidbody Kinematic(GameObject go)
	{
		Rigidbody body = go.AddComponent<Rigidbody>();
		body.isKinematic = true;
		body.useGravity = false;
		return body;
	}

	public static BoxCollider Box(GameObject go, Vector3 size, bool trigger)
	{
		BoxCollider b = go.AddComponent<BoxCollider>();
		b.size = size;
		b.isTrigger = trigger;
		return b;
	}
}
