// Stand-in for the Unity engine: legacy particles, ParticleEmitter and ParticleAnimator; particles are counted and aged, not drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class ParticleEmitter : Component
	{
		List<float> energies = new List<float>();
		float emissionDebt;
		internal bool hadParticles;

		// Emits minEmission..maxEmission particles a second while true.
		public bool emit { get; set; } = true;

		// The lifetime of a particle in seconds.
		public float minEnergy { get; set; } = 3f;

		public float maxEnergy { get; set; } = 3f;

		public float minEmission { get; set; } = 50f;

		public float maxEmission { get; set; } = 50f;

		public Vector3 worldVelocity { get; set; }

		// The particles alive now.
		public int particleCount
		{
			get { return energies.Count; }
		}

		// Emits minEmission..maxEmission particles at once.
		public void Emit()
		{
			Emit(Mathf.RoundToInt(Random.Range(minEmission, maxEmission)));
		}

		public void Emit(int count)
		{
			for (int i = 0; i < count; i++)
			{
				float energy = Random.Range(minEnergy, maxEnergy);
				if (energy > 0f)
				{
					energies.Add(energy);
					hadParticles = true;
				}
			}
		}

		public void ClearParticles()
		{
			energies.Clear();
		}

		// Moves the particles on by the given time at once, emitting if emit is on.
		public void Simulate(float deltaTime)
		{
			Step(deltaTime);
		}

		internal override void EngineUpdate()
		{
			Step(Time.deltaTime);
		}

		void Step(float delta)
		{
			for (int i = energies.Count - 1; i >= 0; i--)
			{
				energies[i] -= delta;
				if (energies[i] <= 0f)
				{
					energies.RemoveAt(i);
				}
			}
			if (emit && delta > 0f)
			{
				emissionDebt += Random.Range(minEmission, maxEmission) * delta;
				int count = (int)emissionDebt;
				emissionDebt -= count;
				Emit(count);
			}
		}

		internal override void CopyFrom(Component source, Cloner cloner)
		{
			base.CopyFrom(source, cloner);
			energies = new List<float>();
			emissionDebt = 0f;
			hadParticles = false;
		}
	}

	public class ParticleAnimator : Component
	{
		// Destroys the GameObject once its emitter's particles are all gone.
		public bool autodestruct { get; set; }

		internal override void EngineUpdate()
		{
			if (!autodestruct)
			{
				return;
			}
			ParticleEmitter emitter = GetComponent<ParticleEmitter>();
			if (emitter != null && emitter.hadParticles && emitter.particleCount == 0)
			{
				Destroy(gameObject);
			}
		}
	}

	public sealed partial class GameObject
	{
		public ParticleEmitter particleEmitter
		{
			get { return GetComponent<ParticleEmitter>(); }
		}
	}

	public partial class Component
	{
		public ParticleEmitter particleEmitter
		{
			get { return GetComponent<ParticleEmitter>(); }
		}
	}
}
