// Stand-in for the Unity engine: legacy particles (ParticleEmitter, ParticleRenderer, Particle) holding their particle list.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Particle
	{
		public Vector3 position { get; set; }
		public Vector3 velocity { get; set; }
		public float energy { get; set; }
		public float startEnergy { get; set; }
		public float size { get; set; }
		public float rotation { get; set; }
		public float angularVelocity { get; set; }
		public Color color { get; set; }
	}

	public class ParticleEmitter : Component
	{
		List<Particle> m_Particles = new List<Particle>();

		public bool emit { get; set; }
		public bool enabled { get; set; }
		public int particleCount { get { return m_Particles.Count; } }

		// a copy, as Unity gives; edits reach the emitter when assigned back
		public Particle[] particles
		{
			get { return m_Particles.ToArray(); }
			set { m_Particles = new List<Particle>(value ?? new Particle[0]); }
		}

		public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color)
		{
			Particle p = new Particle();
			p.position = pos;
			p.velocity = velocity;
			p.size = size;
			p.energy = energy;
			p.startEnergy = energy;
			p.color = color;
			m_Particles.Add(p);
		}

		public void Emit() { }
		public void Emit(int count) { }
		public void ClearParticles() { m_Particles.Clear(); }
	}

	public class ParticleRenderer : Renderer
	{
	}
}
