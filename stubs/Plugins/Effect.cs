// Stand-in for the effects package's shared types: quality levels, per-emitter emission state, an oscillating wave and shaped random values.
using UnityEngine;

public static class Effect
{
	public enum EFFECT_LOD { LOW, MEDIUM, HIGH }

	/// <summary>A random magnitude up to range, leaving out the inner exclusionPercent (0..1) of it.</summary>
	public static float GetShapedValue(float range, float exclusionPercent)
	{
		return Random.Range(range * exclusionPercent, range);
	}

	/// <summary>What one emitter emits: its rate (particles per second) spread over frames, its size and energy ranges.</summary>
	public class Info
	{
		public float _minEmission;
		public float _maxEmission;
		public ParticleEmitter _emitter;
		public Color _color;
		public float _carryOver; // part of a particle left from earlier frames

		public Info(float minEmission, float maxEmission, ParticleEmitter emitter, Color color)
		{
			_minEmission = minEmission;
			_maxEmission = maxEmission;
			_emitter = emitter;
			_color = color;
		}

		public float _numToEmitThisFrame
		{
			get { return _carryOver + Random.Range(_minEmission, _maxEmission) * Time.deltaTime; }
		}

		public float _size
		{
			get { return Random.Range(_emitter.minSize, _emitter.maxSize); }
		}

		public float _energy
		{
			get { return Random.Range(_emitter.minEnergy, _emitter.maxEnergy); }
		}
	}

	/// <summary>A sine wave between min and max; each GetNextOscillation advances it by frequency radians per second of frame time.</summary>
	public class EffectWave
	{
		public float _min;
		public float _max;
		public float _frequency;
		public float _phase;
		public float _waveValue;

		public EffectWave(float min, float max, float frequency)
		{
			_min = min;
			_max = max;
			_frequency = frequency;
			_waveValue = (min + max) * 0.5f;
		}

		public float GetNextOscillation()
		{
			_phase += _frequency * Time.deltaTime;
			_waveValue = _min + (_max - _min) * (Mathf.Sin(_phase) + 1f) * 0.5f;
			return _waveValue;
		}
	}
}
