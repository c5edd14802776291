// Stand-in for the effects package's tracker effect: its emitters emit at the points it is given, each for a while.
using System.Collections.Generic;
using UnityEngine;

public class EffectTrackerBehaviour : EffectBase
{
	public float _trackDuration = 1f;

	List<Vector3> m_Points = new List<Vector3>();
	List<float> m_PointEndTimes = new List<float>();
	List<Effect.Info> m_Infos = new List<Effect.Info>();

	void Start()
	{
		RegisterLODInterest();
		SetupAudioSources();
		Init();
	}

	protected override void Init()
	{
		SpawnEffectEmitters();
		m_Infos.Clear();
		foreach (ParticleEmitter emitter in _currentEmitters)
			m_Infos.Add(new Effect.Info(emitter.minEmission, emitter.maxEmission, emitter, Color.grey));
	}

	public void AddEmissionPoint(Vector3 point)
	{
		AddEmissionPoint(point, _trackDuration);
	}

	public void AddEmissionPoint(Vector3 point, float duration)
	{
		m_Points.Add(point);
		m_PointEndTimes.Add(Time.time + duration);
		if (!_active)
		{
			_active = true;
			StartAudioEffects();
		}
	}

	void Update()
	{
		for (int i = m_Points.Count - 1; i >= 0; i--)
		{
			if (m_PointEndTimes[i] <= Time.time)
			{
				m_Points.RemoveAt(i);
				m_PointEndTimes.RemoveAt(i);
			}
		}
		if (m_Points.Count == 0)
		{
			if (_active)
			{
				_active = false;
				StopAmbientAudio(true);
			}
			return;
		}
		foreach (Effect.Info info in m_Infos)
		{
			float toEmit = info._numToEmitThisFrame;
			for (; toEmit > 1; toEmit--)
				info._emitter.Emit(m_Points[Random.Range(0, m_Points.Count)], Vector3.zero, info._size, info._energy, info._color, Random.Range(0f, 360f), 0f);
			info._carryOver = toEmit;
		}
	}
}
