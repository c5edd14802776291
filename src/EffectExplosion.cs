using UnityEngine;

/// <summary>
/// One-shot burst: emits its whole particle count on Start, then lets the emitter's animator remove
/// the object once the particles die.
/// </summary>
public class EffectExplosion : MonoBehaviour 
{
	public float _velocityRange;
	public float _exclusionPercent;
	public bool _is3D;

	// Use this for initialization
	void Start () 
	{
		DoExplosion();
	}

	private void DoExplosion()
	{
		// The float pick is truncated, so maxEmission itself is reached only when min equals max;
		// a count of zero or less emits nothing.
		int numToEmit = (int)Random.Range(GetComponent<ParticleEmitter>().minEmission,GetComponent<ParticleEmitter>().maxEmission);
		for(int i=0;i<numToEmit;i++)
		{
			GetComponent<ParticleEmitter>().Emit(transform.position,
			                                     GetShapedVelocity(),
			                                     Random.Range(GetComponent<ParticleEmitter>().minSize,GetComponent<ParticleEmitter>().maxSize),
			                                     Random.Range(GetComponent<ParticleEmitter>().minEnergy,GetComponent<ParticleEmitter>().maxEnergy),
			                                     Color.grey,
			                                     Random.Range(0f,360f),
			                                     Random.Range(25f,350f));
		}
		// With autodestruct set, the burst removes itself once every emitted particle has expired.
		GetComponent<ParticleEmitter>().GetComponent<ParticleAnimator>().autodestruct = true;
	}

	public Vector3 GetShapedVelocity()
	{
		//Angle of the velocity direction
		float dir = Random.Range(0f,360f);
		
		//3D version
		if(_is3D)
		{
			float dir3D = Random.Range(0f,360f);
			float dirX = Mathf.Cos(dir);
			// dirX scales both the Y and Z parts, so the direction stays unit length before the
			// shaped speed is applied.
			float dirY = dirX*Mathf.Cos(dir3D);
			float dirZ = dirX*Mathf.Sin(dir3D);
			float dirW = Mathf.Sin(dir);
			return new Vector3(dirY,dirZ,dirW)*Effect.GetShapedValue(_velocityRange,_exclusionPercent);	
		}
		else
			return new Vector3(Mathf.Cos(dir),0,Mathf.Sin(dir))*Effect.GetShapedValue(_velocityRange,_exclusionPercent);		
	}
}
