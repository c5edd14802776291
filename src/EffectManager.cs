using UnityEngine;

public class EffectManager : MonoBehaviour 
{
	static EffectManager _instance;
	public static EffectManager Instance{
		get{return _instance;}
		set{_instance = value;}
	}

	public Effect.EFFECT_LOD _globalEffectLOD;

	void Awake()
	{
		// Only the first instance registers; later duplicates remove this component but leave
		// their GameObject in place.
		if(_instance == null)
			_instance = this;
		else
			Destroy(this);
	}


	public void AdjustLOD(Effect.EFFECT_LOD newLOD)
	{
		_globalEffectLOD = newLOD;
		// The field is set before posting, so listeners read the new level.
		EventManager.Instance.PostEvent(EventManager.EventID.LOD_SETTING_CHANGED);
	}
}
