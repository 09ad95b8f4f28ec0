// Stand-in for the Unity engine (ParticleSystem): keeps its particles, emission switch and playing state; nothing is simulated or drawn.
using System;

namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		Particle[] live = new Particle[0];
		bool emissionEnabled = true;
		bool playing = true;
		float lifetime = 5f;

		public struct Particle
		{
			Vector3 pos;

			public Vector3 position { get { return pos; } set { pos = value; } }
		}

		// A handle on the system's emission settings: setting through a copy changes the system, as Unity.
		public struct EmissionModule
		{
			internal ParticleSystem system;

			public bool enabled { get { return system.emissionEnabled; } set { system.emissionEnabled = value; } }
		}

		public EmissionModule emission { get { return new EmissionModule { system = this }; } }
		public int particleCount { get { return live.Length; } }
		public float startLifetime { get { return lifetime; } set { lifetime = value; } }
		public bool isPlaying { get { return playing; } }

		// Stops emitting; the live particles stay.
		public void Stop() { playing = false; }

		// Copies the live particles into the array; answers how many were copied.
		public int GetParticles(Particle[] particles)
		{
			int n = Math.Min(particles.Length, live.Length);
			Array.Copy(live, particles, n);
			return n;
		}

		// The first size particles of the array become the live ones.
		public void SetParticles(Particle[] particles, int size)
		{
			size = Math.Max(0, Math.Min(size, particles.Length));
			live = new Particle[size];
			Array.Copy(particles, live, size);
		}
	}
}
