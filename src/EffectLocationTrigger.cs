using UnityEngine;

public class EffectLocationTrigger : MonoBehaviour 
{
	EffectTrackerBehaviour _parentTracker;
	public float _trackDuration;
	public LayerMask _cullingMask;

	public bool _destroySelfOnCollision = true;

	/// <summary>
	/// A duration of -1 makes the tracker use its own overload without a duration.
	/// </summary>
	public void Init(EffectTrackerBehaviour parentTracker)
	{ Init(parentTracker,-1.0f); }

	public void Init(EffectTrackerBehaviour parentTracker,float trackDuration)
	{
		_parentTracker = parentTracker;
		_trackDuration = trackDuration;
	}

	void OnCollisionEnter(Collision info)
	{
		// Hits on layers outside the culling mask are ignored, and the trigger survives them; a
		// null info skips the mask check.
		if(info != null && (_cullingMask.value & 1 << info.gameObject.layer) == 0)
			return;

		if(_parentTracker != null)
		{
			if(_trackDuration > 0)
				_parentTracker.AddEmissionPoint(info.contacts[0].point,_trackDuration);
			else
				_parentTracker.AddEmissionPoint(info.contacts[0].point);
		}

		if(_destroySelfOnCollision)
			Destroy(gameObject);
	}

}
