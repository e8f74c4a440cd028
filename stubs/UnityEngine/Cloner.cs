// Stand-in for the Unity engine: Instantiate's deep copy of a GameObject hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal class Cloner
	{
		Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
		const BindingFlags Flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if (Object.IsNull(original))
			{
				throw new ArgumentException("The thing you want to instantiate is null.");
			}
			GameObject source = original as GameObject;
			if (source == null && original is Component)
			{
				source = ((Component)original).gameObject;
			}
			Cloner cloner = new Cloner();
			if (source == null)
			{
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyAllFields(original, copy, cloner);
				copy.name = original.name + "(Clone)";
				Engine.assets.Add(copy);
				return copy;
			}
			bool wasBuilding = Engine.buildingAsset;
			Engine.buildingAsset = false;
			int first = Engine.objects.Count;
			GameObject clone;
			Engine.BeginDefer();
			try
			{
				clone = cloner.CloneHierarchy(source, null);
				foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(cloner.map))
				{
					Component from = pair.Key as Component;
					if (from != null)
					{
						((Component)pair.Value).CopyFrom(from, cloner);
					}
				}
				clone.name = source.name + "(Clone)";
				clone.transform.position = position ?? source.transform.position;
				clone.transform.rotation = rotation ?? source.transform.rotation;
				clone.transform.localScale = source.transform.localScale;
			}
			finally
			{
				Engine.EndDefer();
				Engine.buildingAsset = wasBuilding;
			}
			Engine.WakeFrom(first);
			return cloner.map[original];
		}

		GameObject CloneHierarchy(GameObject source, Transform parent)
		{
			GameObject copy = new GameObject(source.name, true);
			map[source] = copy;
			foreach (Component c in source.components)
			{
				if (c.destroyed)
				{
					continue;
				}
				Component cc = copy.AddComponentInternal(c.GetType());
				map[c] = cc;
				Behaviour b = c as Behaviour;
				if (b != null && !b.enabled)
				{
					((Behaviour)cc).SetEnabledSilently(false);
				}
			}
			copy.layer = source.layer;
			copy.tag = source.tag;
			copy.activeSelf = source.activeSelf;
			if (parent != null)
			{
				copy.transform.SetParentRaw(parent);
			}
			foreach (Transform child in source.transform.children)
			{
				if (!child.gameObject.destroyed)
				{
					CloneHierarchy(child.gameObject, copy.transform);
				}
			}
			return copy;
		}

		internal Object Remap(Object o)
		{
			Object mapped;
			if ((object)o != null && map.TryGetValue(o, out mapped))
			{
				return mapped;
			}
			return o;
		}

		// Copies what Unity serializes of a script: public fields and [SerializeField] ones.
		internal static void CopySerializedFields(object source, object target, Cloner cloner)
		{
			for (Type t = source.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(Flags))
				{
					if (IsSerialized(f))
					{
						f.SetValue(target, cloner.CopyValue(f.GetValue(source), true));
					}
				}
			}
		}

		// Copies every field of an engine object below Component.
		internal static void CopyAllFields(object source, object target, Cloner cloner)
		{
			for (Type t = source.GetType(); t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(Flags))
				{
					if (!f.IsLiteral && !f.IsInitOnly)
					{
						f.SetValue(target, cloner.CopyValue(f.GetValue(source), false));
					}
				}
			}
		}

		static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsLiteral || f.IsInitOnly || f.IsNotSerialized)
			{
				return false;
			}
			return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
		}

		object CopyValue(object value, bool serializedOnly)
		{
			// In a serialized field, a null array, List or [Serializable] class stays null here,
			// while Unity's serializer gives the clone an empty or new one.
			if (value == null)
			{
				return null;
			}
			Object o = value as Object;
			if (o != null)
			{
				return Remap(o);
			}
			Type type = value.GetType();
			// A delegate in a public field is shared with the original here. Unity does not
			// serialize delegates, so in Unity the clone keeps the value its initializer gives.
			if (type.IsValueType || value is string || value is Delegate)
			{
				return value;
			}
			Array array = value as Array;
			if (array != null)
			{
				Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					copy.SetValue(CopyValue(array.GetValue(i), serializedOnly), i);
				}
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
				{
					list.Add(CopyValue(item, serializedOnly));
				}
				return list;
			}
			if (type.IsSerializable && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null && type.Assembly != typeof(object).Assembly)
			{
				object copy = Activator.CreateInstance(type, true);
				if (serializedOnly)
				{
					CopySerializedFields(value, copy, this);
				}
				else
				{
					CopyAllFields(value, copy, this);
				}
				return copy;
			}
			// A serialized field of another reference type, such as Dictionary, becomes null here,
			// while Unity leaves such a field at its initializer's value.
			return serializedOnly ? null : value;
		}
	}
}
