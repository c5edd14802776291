// Stand-in for the effects package's base effect: spawns the emitters of its quality level, follows level changes and plays its activation and ambient audio.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EffectBase : MonoBehaviour
{
	public Effect.EFFECT_LOD _effectLODSetting;
	public ParticleEmitter[] _lowLODEmitters;
	public ParticleEmitter[] _mediumLODEmitters;
	public ParticleEmitter[] _highLODEmitters;
	public AudioClip _activationAudio;
	public AudioClip _ambientAudio;
	public float _activateToAmbientDelay;

	protected bool _active;
	protected List<ParticleEmitter> _currentEmitters = new List<ParticleEmitter>();
	protected AudioSource _activationAudioSource;
	protected AudioSource _ambientAudioSource;
	bool m_LODInterest;

	protected virtual void Init()
	{
		SpawnEffectEmitters();
	}

	/// <summary>Replaces the current emitters with copies of the prefabs for the current level, as children of this effect.</summary>
	protected void SpawnEffectEmitters()
	{
		foreach (ParticleEmitter emitter in _currentEmitters)
			if (emitter != null)
				Destroy(emitter.gameObject);
		_currentEmitters.Clear();

		ParticleEmitter[] prefabs = _effectLODSetting == Effect.EFFECT_LOD.LOW ? _lowLODEmitters
			: _effectLODSetting == Effect.EFFECT_LOD.MEDIUM ? _mediumLODEmitters : _highLODEmitters;
		if (prefabs == null)
			return;
		foreach (ParticleEmitter prefab in prefabs)
		{
			ParticleEmitter emitter = (ParticleEmitter)Instantiate(prefab, transform.position, transform.rotation);
			emitter.transform.parent = transform;
			_currentEmitters.Add(emitter);
		}
	}

	/// <summary>An audio source per clip set: the activation sound plays once, the ambient one loops.</summary>
	protected void SetupAudioSources()
	{
		if (_activationAudio != null)
		{
			_activationAudioSource = gameObject.AddComponent<AudioSource>();
			_activationAudioSource.clip = _activationAudio;
			_activationAudioSource.playOnAwake = false;
		}
		if (_ambientAudio != null)
		{
			_ambientAudioSource = gameObject.AddComponent<AudioSource>();
			_ambientAudioSource.clip = _ambientAudio;
			_ambientAudioSource.loop = true;
			_ambientAudioSource.playOnAwake = false;
		}
	}

	protected void StartAudioEffects()
	{
		StartCoroutine(ActionAudio());
	}

	protected virtual IEnumerator ActionAudio()
	{
		if (_activationAudioSource != null)
			StartActivateAudio();
		yield return new WaitForSeconds(_activateToAmbientDelay);
		if (_ambientAudioSource != null)
			StartAmbientAudio();
	}

	protected void StartActivateAudio()
	{
		_activationAudioSource.Play();
	}

	protected void StartAmbientAudio()
	{
		_ambientAudioSource.Play();
	}

	/// <summary>Stops the ambient loop, and the activation sound too when stopActivation is set.</summary>
	protected void StopAmbientAudio(bool stopActivation)
	{
		if (_ambientAudioSource != null)
			_ambientAudioSource.Stop();
		if (stopActivation && _activationAudioSource != null)
			_activationAudioSource.Stop();
	}

	/// <summary>A change of the global level (EffectManager.AdjustLOD) runs Init again, which reads the level and respawns the emitters.</summary>
	protected void RegisterLODInterest()
	{
		if (!m_LODInterest)
		{
			EventManager.Instance.AddListener(EventManager.EventID.LOD_SETTING_CHANGED, Init);
			m_LODInterest = true;
		}
	}

	protected virtual void OnDestroy()
	{
		if (m_LODInterest)
			EventManager.Instance.RemoveListener(EventManager.EventID.LOD_SETTING_CHANGED, Init);
	}
}
