// Stand-in for Unity's ParticleSystem: holds its particles, each with a position and a colour.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position;
			public Color startColor;
		}

		public struct MainModule
		{
			internal ParticleSystem system;

			public int maxParticles
			{
				get { return system.maxParticles; }
				set { system.maxParticles = value; }
			}
		}

		readonly List<Particle> particles = new List<Particle>();
		int maxParticles = 1000;

		public MainModule main => new MainModule { system = this };

		// New particles start at the origin in white; no more than maxParticles live at once.
		public void Emit(int count)
		{
			for (int i = 0; i < count && particles.Count < maxParticles; i++)
			{
				particles.Add(new Particle { position = Vector3.zero, startColor = Color.white });
			}
		}

		public int GetParticles(Particle[] array)
		{
			int count = Math.Min(array.Length, particles.Count);
			particles.CopyTo(0, array, 0, count);
			return count;
		}

		public void SetParticles(Particle[] array, int size)
		{
			particles.Clear();
			particles.AddRange(new ArraySegment<Particle>(array, 0, size));
		}
	}
}
