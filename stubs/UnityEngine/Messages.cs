// Stand-in for the Unity engine: finding and calling script messages by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		static Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();
		const BindingFlags Flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		// The most derived declaration of a message, on any access level.
		internal static MethodInfo Find(Type type, string name)
		{
			(Type, string) key = (type, name);
			MethodInfo found;
			if (cache.TryGetValue(key, out found))
			{
				return found;
			}
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(Flags))
				{
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
					{
						if (found == null || m.GetParameters().Length == 1)
						{
							found = m;
						}
					}
				}
				if (found != null)
				{
					break;
				}
			}
			cache[key] = found;
			return found;
		}

		internal static bool Has(Component c, string name)
		{
			return Find(c.GetType(), name) != null;
		}

		// Calls the message; returns what it returned, or null when there is none.
		internal static object Invoke(Component c, string name, object value, bool keepEnumerator)
		{
			MethodInfo m = Find(c.GetType(), name);
			if (m == null)
			{
				return null;
			}
			object result = Call(c, m, value);
			if (!keepEnumerator && result is IEnumerator && c is MonoBehaviour && c.IsRunning)
			{
				((MonoBehaviour)c).StartCoroutine((IEnumerator)result);
			}
			return result;
		}

		internal static object Call(Component c, MethodInfo m, object value)
		{
			ParameterInfo[] p = m.GetParameters();
			object[] args = p.Length == 0 ? new object[0] : new object[] { value };
			if (p.Length == 1 && value != null && !p[0].ParameterType.IsInstanceOfType(value))
			{
				try
				{
					args[0] = Convert.ChangeType(value, p[0].ParameterType);
				}
				catch (Exception)
				{
					Debug.LogError("Failed to call function " + m.Name + " of class " + c.GetType().Name + ": parameter type mismatch");
					return null;
				}
			}
			try
			{
				return m.Invoke(c, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		// Sends to every script on the object; true when one of them has the method.
		internal static bool Send(GameObject go, string name, object value)
		{
			if (!go.IsLive)
			{
				return false;
			}
			bool received = false;
			foreach (Component c in go.components.ToArray())
			{
				if (c is MonoBehaviour && !c.destroyed && Find(c.GetType(), name) != null)
				{
					received = true;
					Invoke(c, name, value, false);
				}
			}
			return received;
		}

		internal static void CheckReceiver(bool received, string name, SendMessageOptions options)
		{
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + name + " has no receiver!");
			}
		}
	}
}
