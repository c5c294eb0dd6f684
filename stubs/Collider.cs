// Stand-in for Unity's Collider: every collider here is a sphere of radius (in its object's
// scale) about its object's position.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public float radius = 0.5f;

		// A ray that starts inside the sphere does not hit it, as in Unity.
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			if (!enabled || !gameObject.activeInHierarchy)
			{
				return false;
			}
			float r = radius * Math.Abs(transform.lossyScale.x);
			Vector3 toCentre = transform.position - ray.origin;
			float along = Vector3.Dot(toCentre, ray.direction);
			float squared = r * r - (toCentre.sqrMagnitude - along * along);
			float distance = along - (float)Math.Sqrt(Math.Max(squared, 0));
			if (squared < 0 || distance < 0 || distance > maxDistance)
			{
				return false;
			}
			hitInfo.transform = transform;
			hitInfo.distance = distance;
			return true;
		}

		internal override void CopyFrom(Component source, Dictionary<Object, Object> map)
		{
			enabled = ((Collider)source).enabled;
			radius = ((Collider)source).radius;
		}
	}
}
