// Stand-in for Unity's UnityEngine.Object (the engine can't be had here): names, the null test of
// destroyed objects, and the calls that the scripts make to create, destroy and find objects.
namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		static bool IsNull(Object obj)
		{
			return ReferenceEquals(obj, null) || obj.destroyed;
		}

		public static implicit operator bool(Object obj)
		{
			return !IsNull(obj);
		}

		// A destroyed object equals null, as in Unity.
		public static bool operator ==(Object a, Object b)
		{
			return (IsNull(a) || IsNull(b)) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return base.Equals(other);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return Engine.Instantiate(original, null);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return Engine.Instantiate(original, parent);
		}

		public static void Destroy(Object obj)
		{
			Engine.Destroy(obj);
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Engine.FindObjectsOfType<T>();
		}
	}
}
