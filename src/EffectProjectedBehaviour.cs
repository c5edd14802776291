using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//Effect that will emit a particle effect in a given
//direction, given some timed wavey values.

public class EffectProjectedBehaviour : EffectBase 
{
	public bool[] _useWaveLowLOD;
	public bool[] _useWaveMediumLOD;
	public bool[] _useWaveHighLOD;
	bool[] _useWave;

	//Absolute offsets from the position per effect
	public Vector2[] _posOffsetsLowLOD;
	public Vector2[] _posOffsetsMediumLOD;
	public Vector2[] _posOffsetsHighLOD;
	Vector2[] _posOffsets;

	List<Effect.Info> _effectInfos;
	public float _projectionForce;
	public float _projectionForceNoise;
	Effect.EffectWave _effectWave; //Our wave that will determine how our particles behave over time.
	public Vector3 _effectDirection;

	void Start () 
	{
		// Interest is registered before Init reads the quality level.
		RegisterLODInterest();
		SetupAudioSources();
		Init();
	}

	protected override void Init()
	{
		// Without a manager, the level inherited from EffectBase is kept.
		if(EffectManager.Instance != null)
			_effectLODSetting = EffectManager.Instance._globalEffectLOD;
		
		_effectDirection = transform.forward;
		// Emitters must exist before SetupEmitterValues copies their emission ranges.
		SpawnEffectEmitters();
		SetupEmitterValues();

		// _useWave is indexed per emitter while emitting, so each wave array must be at least as
		// long as the emitter list; offset arrays may be shorter.
		switch(_effectLODSetting)
		{
		case Effect.EFFECT_LOD.LOW:
			_useWave = _useWaveLowLOD;
			_posOffsets = _posOffsetsLowLOD;
			break;
		case Effect.EFFECT_LOD.MEDIUM:
			_useWave = _useWaveMediumLOD;	
			_posOffsets = _posOffsetsMediumLOD;
			break;
		case Effect.EFFECT_LOD.HIGH:
			_useWave = _useWaveHighLOD;
			_posOffsets = _posOffsetsHighLOD;
			break;
		}
	}

	void SetupEmitterValues()
	{
		_effectInfos = new List<Effect.Info>();
		foreach(ParticleEmitter emitter in _currentEmitters)
			_effectInfos.Add(new Effect.Info(emitter.minEmission,emitter.maxEmission,emitter,Color.grey));
	}

	public void StartEffect()
	{ StartEffect(transform.forward); }

	public void StartEffect(Vector3 direction)
	{
		_effectDirection = direction;
		StartCoroutine(ActionEffect());
		StopAmbientAudio(false); //This will restart if an effect is already playing in progress.

		StartAudioEffects(); //Start our effect.
	}

	public void StopEffect()
	{
		StopAmbientAudio(true);
		_active = false;
	}

	protected override IEnumerator ActionAudio()
	{
		//Activation audio, ramp up
		if(_activationAudioSource != null)
			StartActivateAudio();
		
		yield return new WaitForSeconds(_activateToAmbientDelay);
		if(_active == false) //Check to see if the effect has ended inbetween the time it takes to start the action effect.
			yield break;
		
		//Start ambient loop
		if(_ambientAudioSource != null)
			StartAmbientAudio();
	}

	IEnumerator ActionEffect()
	{
		_active = true;
		// Snap to the direction at start; the loop below only eases toward later changes.
		transform.rotation = Quaternion.LookRotation(_effectDirection,Vector3.up);
		_effectWave = new Effect.EffectWave(-1f,1f,25f);
		

		while(_active)
		{
			//Reorient towards the effect direction.
			transform.rotation = Quaternion.Lerp(transform.rotation,Quaternion.LookRotation(_effectDirection,Vector3.up),0.1f);
			//Emit the current wave amount for each emitter
			for(int i = 0;i<_effectInfos.Count;i++)
			{
				float toEmit = _effectInfos[i]._numToEmitThisFrame;

				//Loop until we've emitted all our particles for this frame.
				while(toEmit > 1)
				{
					toEmit--;
					_effectInfos[i]._emitter.Emit(GetPositionOffset(i),
					                              transform.forward*GetEmitterVelocityMod() + ((_useWave[i])? transform.right*_effectWave._waveValue : Vector3.zero),
					                              _effectInfos[i]._size,
					                              _effectInfos[i]._energy,
					                              _effectInfos[i]._color,
					                              Random.Range(0f,360f),
					                              Random.Range(5f,25f));
				}
				//Adjust our carryover to match the part of a particle we still need to show
				_effectInfos[i]._carryOver = toEmit;
			}

			//Progress the wave function.
			_effectWave.GetNextOscillation();
			
			yield return null;
		}
		//Ending rundown

		StopEffect(); //Stop our ambient audio loop.
	}

	Vector3 GetPositionOffset(int index)
	{
		// Emitters without an offset entry emit from the center.
		if(index >= _posOffsets.Length)
			return transform.position;

		// Picks a random point in a box facing the emission direction: ±x to the side and ±y up.
		return transform.position + transform.right*Random.Range(-_posOffsets[index].x,_posOffsets[index].x) + transform.up*Random.Range(-_posOffsets[index].y,_posOffsets[index].y);
	}

	float GetEmitterVelocityMod()
	{ return Random.Range(_projectionForce,_projectionForce + _projectionForceNoise); }
}
