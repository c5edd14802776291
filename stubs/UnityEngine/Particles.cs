// Stand-in for UnityEngine's legacy ParticleEmitter and ParticleAnimator (particles are counted, not simulated).
using System.Collections.Generic;

namespace UnityEngine
{
	public class ParticleEmitter : Component
	{
		public bool enabled = true;
		public bool emit = true;
		public float minSize = 0.1f, maxSize = 0.1f;
		public float minEnergy = 3f, maxEnergy = 3f;
		public float minEmission = 50f, maxEmission = 50f;
		public Vector3 rndVelocity;
		[System.NonSerialized] readonly List<float> m_DeathTimes = new List<float>();

		public int particleCount { get { m_DeathTimes.RemoveAll(t => t <= Time.time); return m_DeathTimes.Count; } }
		internal float LastDeath { get { float m = Time.time; foreach (float t in m_DeathTimes) if (t > m) m = t; return m; } }

		public void Emit() { Emit((int)Random.Range(minEmission, maxEmission)); }
		public void Emit(int count) { for (int i = 0; i < count; i++) m_DeathTimes.Add(Time.time + Random.Range(minEnergy, maxEnergy)); }
		/// <summary>
		/// Only energy counts here; Unity also uses the position, velocity, size and colour.
		/// </summary>
		public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color) { m_DeathTimes.Add(Time.time + energy); }
		public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color, float rotation, float angularVelocity) { m_DeathTimes.Add(Time.time + energy); }
	}

	public sealed class ParticleAnimator : Component
	{
		bool m_Autodestruct;

		// the object goes when its last emitted particle dies
		public bool autodestruct
		{
			get { return m_Autodestruct; }
			set
			{
				m_Autodestruct = value;
				ParticleEmitter e = GetComponent<ParticleEmitter>();
				if (value && e != null && e.particleCount > 0) Destroy(gameObject, e.LastDeath - Time.time);
			}
		}
	}
}
