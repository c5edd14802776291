using UnityEngine;

/// <summary>
/// Component for making explosions
/// </summary>
public class BurstDamage : MonoBehaviour
{
	//--------------------------------------------------------------
	/// <summary>Sprite that owns this explosion. Gives the explosion the explosion damage</summary>
	public SpriteBase 	m_SpriteBase;
	/// <summary> Radius of explosion</summary>
	public float 	m_BlastRadius;
	/// <summary>Layer this explosion works on</summary>
	public string[]	m_TargetLayers;
	private int 	m_LayerCount;
	//--------------------------------------------------------------
	
	void Start()
	{
		m_LayerCount = m_TargetLayers.Length;
	}

	void Update()
	{

	}
	
	
	/// <summary>
	/// Finds and applies damage to all other valid sprites in blast radius
	/// </summary>
	public void ApplyDamage()
	{
		// Scans every sprite; only those on screen, in use, of another identity, on a target layer
		// and within the radius take damage.
		for(int i=0; i<SpriteBase.mAllSprites.Length; i++)
		{
			if(SpriteBase.mAllSprites[i].m_HasEnteredScreen==true &&  SpriteBase.mAllSprites[i].m_Available==false)
			{
				if ( SpriteBase.mAllSprites[i].m_Identity != m_SpriteBase.m_Identity && CheckLayer( SpriteBase.mAllSprites[i].m_LayerName) && GetDistanceFromTarget(SpriteBase.mAllSprites[i].m_Transform)<=m_BlastRadius)
				{
					// A sprite killed by the blast detonates in turn, so explosions can chain
					// through this method.
					if(SpriteBase.mAllSprites[i].ApplyDamage(m_SpriteBase.m_Damage, null, false))
					{
						// Points go only for kills made by player weapons.
						if (m_SpriteBase.m_LayerName== "PlayerWeapon")
						{
							SpriteBase.mAllSprites[i].ApplyPoints();	
						}
						SpriteBase.mAllSprites[i].Detonate();
	
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Determines if applying to this layer is allowed
	/// </summary>
	private bool CheckLayer(string layer)
	{
		for(int i=0; i<m_LayerCount; i++)
		{
			if(m_TargetLayers[i] == layer)
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Distance ignores z, so the blast acts on the flat screen plane.
	/// </summary>
	private float GetDistanceFromTarget(Transform target)
	{
		return Vector2.Distance(new Vector2(m_SpriteBase.m_Transform.position.x,m_SpriteBase.m_Transform.position.y), new Vector2(target.position.x,target.position.y));	
	}
}
