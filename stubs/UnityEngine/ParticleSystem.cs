// Stand-in for Unity 4's ParticleSystem (engine): play state and settings held; emitted particles counted for their lifetime.
using System.Collections.Generic;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		readonly List<float> particleDeaths = new List<float>();
		bool playing = true;
		float playStart = Time.time;

		public bool enableEmission { get; set; } = true;
		public float emissionRate { get; set; } = 10f;
		public Color startColor { get; set; } = Color.white;
		public float startSize { get; set; } = 1f;
		public float startLifetime { get; set; } = 5f;
		public float duration { get; set; } = 5f;

		/// <summary>
		/// Only Emit adds particles: a playing system spawns none at emissionRate here, unlike
		/// Unity.
		/// </summary>
		public int particleCount
		{
			get
			{
				particleDeaths.RemoveAll(t => t <= Time.time);
				return particleDeaths.Count;
			}
		}

		IEnumerable<ParticleSystem> Systems(bool withChildren)
		{
			return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
		}
		public void Play(bool withChildren = true)
		{
			foreach (ParticleSystem p in Systems(withChildren))
			{
				p.playStart = Time.time;
				p.playing = true;
			}
		}
		public void Stop(bool withChildren = true)
		{
			foreach (ParticleSystem p in Systems(withChildren)) p.playing = false;
		}
		public void Emit(int count)
		{
			for (int i = 0; i < count; i++) particleDeaths.Add(Time.time + startLifetime);
		}
	}
}
