// Stand-in for Unity's Component: a part of a GameObject.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		// Instantiate's copy of the inspector values: the scripts' public fields, with references
		// into the copied prefab pointed at the copy's own parts. The stand-in's own components
		// override this to copy their state.
		internal virtual void CopyFrom(Component source, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo field in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				if (field.DeclaringType.Assembly != typeof(Component).Assembly && !field.IsInitOnly)
				{
					field.SetValue(this, Map(field.GetValue(source), map));
				}
			}
		}

		static object Map(object value, Dictionary<Object, Object> map)
		{
			if (value is Object obj && !ReferenceEquals(obj, null) && map.TryGetValue(obj, out Object copy))
			{
				return copy;
			}
			if (value is Array array)
			{
				Array result = (Array)array.Clone();
				for (int i = 0; i < result.Length; i++)
				{
					result.SetValue(Map(result.GetValue(i), map), i);
				}
				return result;
			}
			return value;
		}
	}
}
