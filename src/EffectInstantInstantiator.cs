using UnityEngine;

/// <summary>
/// Spawns the effect prefabs listed for one quality level, then removes itself.
/// </summary>
public class EffectInstantInstantiator : MonoBehaviour 
{
	public Transform[] _lowLODEffects;
	public Transform[] _mediumLODEffects;
	public Transform[] _highLODEffects;
	
	Effect.EFFECT_LOD _effectLOD;
	
	public void Init(Effect.EFFECT_LOD LOD)
	{
		_effectLOD = LOD;
		//Find out which LOD section to instatiate
		switch(_effectLOD)
		{
		case Effect.EFFECT_LOD.LOW:
			foreach(Transform effect in _lowLODEffects)
				Instantiate(effect,transform.position,Quaternion.identity);
			break;
		case Effect.EFFECT_LOD.MEDIUM:
			foreach(Transform effect in _mediumLODEffects)
				Instantiate(effect,transform.position,Quaternion.identity);
			break;
		case Effect.EFFECT_LOD.HIGH:
			foreach(Transform effect in _highLODEffects)
				Instantiate(effect,transform.position,Quaternion.identity);
			break;
		}
		
		// A level with no matching case spawns nothing but still destroys the instantiator.
		Destroy(gameObject); //Destroy the instantiator after spawning all the subeffects for the appropriate LOD value
	}
}
