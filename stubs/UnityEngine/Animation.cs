// Stand-in for the Unity engine: legacy Animation, AnimationState, AnimationClip and AnimationEvent.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	public enum PlayMode
	{
		StopSameLayer = 0,
		StopAll = 4
	}

	public enum QueueMode
	{
		CompleteOthers = 0,
		PlayNow = 2
	}

	public enum AnimationPlayMode
	{
		Stop = 0,
		Queue = 1,
		Mix = 2
	}

	public enum AnimationCullingType
	{
		AlwaysAnimate = 0,
		BasedOnRenderers = 1,
		BasedOnClipBounds = 2,
		BasedOnUserBounds = 3
	}

	public sealed class AnimationEvent
	{
		public string functionName { get; set; } = "";

		public string stringParameter { get; set; } = "";

		public int intParameter { get; set; }

		public float time { get; set; }

		public SendMessageOptions messageOptions { get; set; }

		internal AnimationEvent Copy()
		{
			return (AnimationEvent)MemberwiseClone();
		}
	}

	public sealed class AnimationClip : Object
	{
		internal List<AnimationEvent> events = new List<AnimationEvent>();
		internal List<Binding> curves = new List<Binding>();

		internal class Binding
		{
			public string path;
			public Type type;
			public string property;
			public AnimationCurve curve;
		}

		// The time of the last key of its curves.
		public float length
		{
			get
			{
				float end = 0f;
				foreach (Binding b in curves)
				{
					end = Math.Max(end, b.curve.EndTime);
				}
				return end;
			}
		}

		public WrapMode wrapMode { get; set; }

		// Events are kept in time order; the clip keeps its own copy.
		public void AddEvent(AnimationEvent evt)
		{
			AnimationEvent copy = evt.Copy();
			int i = events.Count;
			while (i > 0 && events[i - 1].time > copy.time)
			{
				i--;
			}
			events.Insert(i, copy);
		}

		// Animates a property of a Transform at relativePath ("" for the animated object itself):
		// localPosition, localRotation or localScale, one component (".x") per curve. A null curve
		// removes it. The clip lasts until the last key of its curves.
		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
		{
			curves.RemoveAll(b => b.path == relativePath && b.type == type && b.property == propertyName);
			if (curve != null)
			{
				Binding b = new Binding();
				b.path = relativePath ?? "";
				b.type = type;
				b.property = propertyName;
				b.curve = curve;
				curves.Add(b);
			}
		}

		internal void Apply(Transform root, float time)
		{
			foreach (Binding b in curves)
			{
				if (b.type != typeof(Transform))
				{
					continue;
				}
				Transform t = b.path.Length == 0 ? root : root.Find(b.path);
				if (t == null)
				{
					continue;
				}
				string p = b.property.StartsWith("m_") ? b.property.Substring(2) : b.property;
				int dot = p.LastIndexOf('.');
				if (dot < 0)
				{
					continue;
				}
				string field = p.Substring(0, dot).ToLowerInvariant();
				char axis = p[dot + 1];
				float v = b.curve.Evaluate(time);
				if (field == "localposition")
				{
					t.localPosition = Set(t.localPosition, axis, v);
				}
				else if (field == "localscale")
				{
					t.localScale = Set(t.localScale, axis, v);
				}
				else if (field == "localrotation")
				{
					Quaternion q = t.localRotation;
					switch (axis)
					{
						case 'x': q.x = v; break;
						case 'y': q.y = v; break;
						case 'z': q.z = v; break;
						case 'w': q.w = v; break;
					}
					t.localRotation = q;
				}
			}
		}

		static Vector3 Set(Vector3 vector, char axis, float v)
		{
			switch (axis)
			{
				case 'x': vector.x = v; break;
				case 'y': vector.y = v; break;
				case 'z': vector.z = v; break;
			}
			return vector;
		}
	}

	public sealed class AnimationState
	{
		internal Animation owner;
		internal AnimationClip stateClip;
		internal string stateName;
		internal bool playing;
		internal float stateTime;
		internal float stateWeight;
		internal float targetWeight;
		internal float fadeRate;
		internal bool stopWhenFaded;
		float stateSpeed = 1f;
		WrapMode mode;

		internal AnimationState(Animation owner, AnimationClip clip, string name)
		{
			this.owner = owner;
			stateClip = clip;
			stateName = name;
		}

		public AnimationClip clip
		{
			get { return stateClip; }
		}

		// A disabled state keeps its time and does not advance.
		public bool enabled
		{
			get { return playing; }
			set { playing = value; }
		}

		public int layer { get; set; }

		public float time
		{
			get { return stateTime; }
			set { stateTime = value; }
		}

		public float normalizedTime
		{
			get
			{
				float l = length;
				return l > 0f ? stateTime / l : 0f;
			}
			set { stateTime = value * length; }
		}

		public float speed
		{
			get { return stateSpeed; }
			set { stateSpeed = value; }
		}

		public float length
		{
			get { return Object.IsNull(stateClip) ? 0f : stateClip.length; }
		}

		// The state's own mode, else the clip's; Once when neither is set.
		public WrapMode wrapMode
		{
			get
			{
				if (mode != WrapMode.Default)
				{
					return mode;
				}
				if (!Object.IsNull(stateClip) && stateClip.wrapMode != WrapMode.Default)
				{
					return stateClip.wrapMode;
				}
				return WrapMode.Once;
			}
			set { mode = value; }
		}

		internal void Stop()
		{
			playing = false;
			stateTime = 0f;
			fadeRate = 0f;
			stopWhenFaded = false;
		}

		// The time inside the clip that the state's time shows.
		internal float LocalTime()
		{
			float l = length;
			if (l <= 0f)
			{
				return 0f;
			}
			switch (wrapMode)
			{
				case WrapMode.Loop:
					return Repeat(stateTime, l);
				case WrapMode.PingPong:
					float r = Repeat(stateTime, 2f * l);
					return r > l ? 2f * l - r : r;
				default:
					return Mathf.Clamp(stateTime, 0f, l);
			}
		}

		static float Repeat(float t, float l)
		{
			return t - (float)Math.Floor(t / l) * l;
		}

		// Seconds until the state stops by itself (infinite for loops).
		internal float Remaining()
		{
			if (stopWhenFaded && fadeRate > 0f)
			{
				return stateWeight / fadeRate;
			}
			WrapMode m = wrapMode;
			if (m == WrapMode.Loop || m == WrapMode.PingPong)
			{
				return float.PositiveInfinity;
			}
			if (stateSpeed > 0f)
			{
				return Math.Max(0f, (length - stateTime) / stateSpeed);
			}
			if (stateSpeed < 0f)
			{
				return Math.Max(0f, stateTime / -stateSpeed);
			}
			return float.PositiveInfinity;
		}

		// Moves the time on and fires the clip's events it passes.
		internal void Advance(float delta)
		{
			if (stateSpeed == 0f || delta == 0f)
			{
				return;
			}
			float from = stateTime;
			float to = stateTime + delta * stateSpeed;
			stateTime = to;
			WrapMode m = wrapMode;
			if (!Object.IsNull(stateClip) && stateClip.events.Count > 0)
			{
				FireEvents(from, to, m);
			}
			if (m == WrapMode.Once && playing && stateTime == to)
			{
				if (stateSpeed > 0f ? to >= length : to <= 0f)
				{
					Stop();
				}
			}
		}

		void FireEvents(float from, float to, WrapMode m)
		{
			float l = length;
			bool forward = to > from;
			float lo = Math.Min(from, to);
			float hi = Math.Max(from, to);
			if ((m == WrapMode.Loop || m == WrapMode.PingPong) && l > 0f)
			{
				int first = (int)Math.Floor(lo / l);
				int last = (int)Math.Floor(hi / l);
				for (int i = 0; i <= last - first; i++)
				{
					int c = forward ? first + i : last - i;
					float a = Math.Max(lo - c * l, 0f);
					float b = Math.Min(hi - c * l, l);
					if (m == WrapMode.PingPong && (c & 1) != 0)
					{
						Fire(l - b, l - a, !forward, l);
					}
					else
					{
						Fire(a, b, forward, l);
					}
				}
			}
			else
			{
				Fire(Mathf.Clamp(lo, 0f, l), Mathf.Clamp(hi, 0f, l), forward, l);
			}
		}

		// Forward fires a <= t < b (and t == b at the clip's end); backward fires a < t <= b (and t == a at its start).
		void Fire(float a, float b, bool forward, float l)
		{
			if (a >= b)
			{
				return;
			}
			AnimationEvent[] events = stateClip.events.ToArray();
			for (int i = 0; i < events.Length; i++)
			{
				AnimationEvent e = events[forward ? i : events.Length - 1 - i];
				bool hit = forward ? (e.time >= a && (e.time < b || (b >= l && e.time <= b))) : (e.time <= b && (e.time > a || (a <= 0f && e.time >= a)));
				if (hit && owner != null && playing)
				{
					owner.SendEvent(e);
				}
			}
		}
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> states = new List<AnimationState>();
		List<Queued> queue = new List<Queued>();
		AnimationClip defaultClip;

		class Queued
		{
			public AnimationState state;
			public float fade;
			public QueueMode queueMode;
			public PlayMode playMode;
		}

		public bool playAutomatically { get; set; } = true;

		/// <summary>
		/// Nothing here reads this value, so the object animates every frame whatever it is set to,
		/// while Unity can skip animating objects whose renderers or bounds are off screen.
		/// </summary>
		public AnimationCullingType cullingType { get; set; }

		// The default clip; setting it adds its state when there is none of that name.
		public AnimationClip clip
		{
			get { return defaultClip; }
			set
			{
				defaultClip = value;
				if (!Object.IsNull(value) && Find(value.name) == null)
				{
					states.Add(new AnimationState(this, value, value.name));
				}
			}
		}

		public AnimationState this[string name]
		{
			get { return Find(name); }
		}

		public IEnumerator GetEnumerator()
		{
			return new List<AnimationState>(states).GetEnumerator();
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState old = Find(newName);
			if (old != null)
			{
				RemoveState(old);
			}
			states.Add(new AnimationState(this, clip, newName));
		}

		public bool Play()
		{
			if (Object.IsNull(defaultClip))
			{
				return false;
			}
			return Play(defaultClip.name, PlayMode.StopSameLayer);
		}

		public bool Play(string animation)
		{
			return Play(animation, PlayMode.StopSameLayer);
		}

		public bool Play(string animation, PlayMode mode)
		{
			AnimationState s = FindToPlay(animation);
			if (s == null)
			{
				return false;
			}
			StopOthers(s, mode, 0f, true);
			Start(s, 0f);
			return true;
		}

		public bool Play(AnimationPlayMode mode)
		{
			if (Object.IsNull(defaultClip))
			{
				return false;
			}
			return Play(defaultClip.name, mode);
		}

		// The old form: Stop stops the layer, Queue waits for the others, Mix leaves them playing.
		public bool Play(string animation, AnimationPlayMode mode)
		{
			if (mode == AnimationPlayMode.Queue)
			{
				return Enqueue(animation, 0f, QueueMode.CompleteOthers, PlayMode.StopSameLayer) != null;
			}
			if (mode == AnimationPlayMode.Stop)
			{
				return Play(animation, PlayMode.StopSameLayer);
			}
			AnimationState s = FindToPlay(animation);
			if (s == null)
			{
				return false;
			}
			Start(s, 0f);
			return true;
		}

		public void CrossFade(string animation)
		{
			CrossFade(animation, 0.3f, PlayMode.StopSameLayer);
		}

		public void CrossFade(string animation, float fadeLength)
		{
			CrossFade(animation, fadeLength, PlayMode.StopSameLayer);
		}

		public void CrossFade(string animation, float fadeLength, PlayMode mode)
		{
			AnimationState s = FindToPlay(animation);
			if (s == null)
			{
				return;
			}
			StopOthers(s, mode, fadeLength, true);
			Start(s, fadeLength);
		}

		public AnimationState PlayQueued(string animation, QueueMode queue, PlayMode mode)
		{
			return Enqueue(animation, 0f, queue, mode);
		}

		public AnimationState CrossFadeQueued(string animation)
		{
			return Enqueue(animation, 0.3f, QueueMode.CompleteOthers, PlayMode.StopSameLayer);
		}

		public AnimationState CrossFadeQueued(string animation, float fadeLength)
		{
			return Enqueue(animation, fadeLength, QueueMode.CompleteOthers, PlayMode.StopSameLayer);
		}

		public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue, PlayMode mode)
		{
			return Enqueue(animation, fadeLength, queue, mode);
		}

		// Stopping rewinds.
		public void Stop()
		{
			foreach (AnimationState s in states)
			{
				s.Stop();
			}
			queue.Clear();
		}

		public void Stop(string name)
		{
			AnimationState s = Find(name);
			if (s != null)
			{
				s.Stop();
				queue.RemoveAll(q => q.state == s);
			}
		}

		public void Rewind()
		{
			foreach (AnimationState s in states)
			{
				s.time = 0f;
			}
		}

		public void Rewind(string name)
		{
			AnimationState s = Find(name);
			if (s != null)
			{
				s.time = 0f;
			}
		}

		// Poses the objects as the playing states are now, without moving time on.
		public void Sample()
		{
			List<AnimationState> playing = new List<AnimationState>();
			foreach (AnimationState s in states)
			{
				if (s.playing && s.stateWeight > 0f && !Object.IsNull(s.clip) && s.clip.curves.Count > 0)
				{
					playing.Add(s);
				}
			}
			// Unlike Unity, states are not blended by weight here: any weight above zero counts in
			// full, and each state writes its curves in turn from the lowest layer up, so where
			// several states animate one property the last in that order wins.
			playing.Sort((a, b) => a.layer.CompareTo(b.layer));
			foreach (AnimationState s in playing)
			{
				s.clip.Apply(transform, s.LocalTime());
			}
		}

		internal override void OnEngineEnable()
		{
			if (playAutomatically && !Object.IsNull(defaultClip))
			{
				Play();
			}
		}

		// Each frame: fades, then time (firing events), then the queue, then the pose.
		internal override void EngineUpdate()
		{
			float delta = Time.deltaTime;
			foreach (AnimationState s in states.ToArray())
			{
				if (!s.playing)
				{
					continue;
				}
				if (s.fadeRate > 0f)
				{
					float step = s.fadeRate * delta;
					if (Math.Abs(s.targetWeight - s.stateWeight) <= step)
					{
						s.stateWeight = s.targetWeight;
						s.fadeRate = 0f;
						if (s.stopWhenFaded)
						{
							s.Stop();
							continue;
						}
					}
					else
					{
						s.stateWeight += s.targetWeight > s.stateWeight ? step : -step;
					}
				}
				s.Advance(delta);
			}
			RunQueue();
			Sample();
		}

		internal override void CopyFrom(Component source, Cloner cloner)
		{
			Animation from = (Animation)source;
			playAutomatically = from.playAutomatically;
			cullingType = from.cullingType;
			defaultClip = from.defaultClip;
			states = new List<AnimationState>();
			queue = new List<Queued>();
			foreach (AnimationState s in from.states)
			{
				states.Add(new AnimationState(this, s.clip, s.stateName));
			}
		}

		// Sends an event to the scripts of this object, with the parameter each receiver takes.
		internal void SendEvent(AnimationEvent e)
		{
			bool received = false;
			if (gameObject.IsLive)
			{
				foreach (Component c in gameObject.components.ToArray())
				{
					if (!(c is MonoBehaviour) || c.destroyed)
					{
						continue;
					}
					MethodInfo m = Messages.Find(c.GetType(), e.functionName);
					if (m == null)
					{
						continue;
					}
					received = true;
					Messages.Invoke(c, e.functionName, EventValue(e, m), false);
				}
			}
			if (!received && e.messageOptions == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("AnimationEvent '" + e.functionName + "' has no receiver! Are you missing a component?");
			}
		}

		/// <summary>
		/// Only int, string and AnimationEvent parameters get a value here; any other parameter
		/// type gets null, where Unity would pass the event's floatParameter or
		/// objectReferenceParameter, fields this stub's AnimationEvent does not have.
		/// </summary>
		static object EventValue(AnimationEvent e, MethodInfo m)
		{
			ParameterInfo[] p = m.GetParameters();
			if (p.Length == 0)
			{
				return null;
			}
			Type t = p[0].ParameterType;
			if (t == typeof(int))
			{
				return e.intParameter;
			}
			if (t == typeof(string))
			{
				return e.stringParameter;
			}
			if (t == typeof(AnimationEvent))
			{
				return e;
			}
			return null;
		}

		AnimationState Find(string name)
		{
			foreach (AnimationState s in states)
			{
				if (s.stateName == name)
				{
					return s;
				}
			}
			return null;
		}

		AnimationState FindToPlay(string name)
		{
			AnimationState s = Find(name);
			if (s == null)
			{
				Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!\nPlease attach an animation clip with the name '" + name + "' or call this function only for existing animations.");
			}
			return s;
		}

		void RemoveState(AnimationState s)
		{
			s.Stop();
			states.Remove(s);
			queue.RemoveAll(q => q.state == s);
		}

		// Stops (or fades out over fade seconds) the other states of the layer, or all of them, and drops their queue.
		void StopOthers(AnimationState keep, PlayMode mode, float fade, bool dropQueue)
		{
			foreach (AnimationState s in states)
			{
				if (s == keep || (mode == PlayMode.StopSameLayer && s.layer != keep.layer) || !s.playing)
				{
					continue;
				}
				if (fade > 0f)
				{
					s.targetWeight = 0f;
					s.fadeRate = s.stateWeight > 0f ? s.stateWeight / fade : 1f / fade;
					s.stopWhenFaded = true;
				}
				else
				{
					s.Stop();
				}
			}
			if (dropQueue)
			{
				queue.RemoveAll(q => mode == PlayMode.StopAll || q.state.layer == keep.layer);
			}
		}

		// Plays the state from where its time is (a stopped state is at the start), fading its weight in.
		void Start(AnimationState s, float fade)
		{
			if (fade <= 0f)
			{
				s.stateWeight = 1f;
			}
			else if (!s.playing)
			{
				s.stateWeight = 0f;
			}
			s.playing = true;
			s.stopWhenFaded = false;
			s.targetWeight = 1f;
			s.fadeRate = fade > 0f ? 1f / fade : 0f;
		}

		AnimationState Enqueue(string animation, float fade, QueueMode queueMode, PlayMode playMode)
		{
			AnimationState s = FindToPlay(animation);
			if (s == null)
			{
				return null;
			}
			Queued q = new Queued();
			q.state = s;
			q.fade = fade;
			q.queueMode = queueMode;
			q.playMode = playMode;
			queue.Add(q);
			RunQueue();
			return s;
		}

		// Starts the queued animations whose turn has come: at once, or when the others of
		// their layer end (fade seconds before, for a cross-fade).
		void RunQueue()
		{
			while (queue.Count > 0)
			{
				Queued q = queue[0];
				if (q.queueMode == QueueMode.CompleteOthers)
				{
					float remaining = 0f;
					foreach (AnimationState s in states)
					{
						if (s.playing && s.layer == q.state.layer)
						{
							remaining = Math.Max(remaining, s.Remaining());
						}
					}
					if (remaining > q.fade)
					{
						return;
					}
				}
				queue.RemoveAt(0);
				q.state.Stop();
				StopOthers(q.state, q.playMode, q.fade, false);
				Start(q.state, q.fade);
			}
		}
	}

	public sealed partial class GameObject
	{
		public Animation animation
		{
			get { return GetComponent<Animation>(); }
		}
	}

	public partial class Component
	{
		public Animation animation
		{
			get { return GetComponent<Animation>(); }
		}
	}
}
