/*
 * Detonates every SpriteBase that stays inside a laser's trigger collider. Fire switches the laser
 * object on, and Kill switches it off and detaches it from its parent.
 */
using UnityEngine;

public class LaserCannon : MonoBehaviour 
{
	[HideInInspector] public Transform m_Transform;


	[HideInInspector] public WeaponMount.WeaponMountType m_WeaponMountType;



	void Awake () 
	{
		m_Transform = transform;
	}

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{

	}

	void OnTriggerStay(Collider other)
	{
		SpriteBase spriteBase = other.transform.GetComponent<SpriteBase>();

		if(spriteBase != null)
		{
			spriteBase.Detonate();
		}
	}

	public void Fire(float duration)
	{
		gameObject.SetActive(true);
	}

	public void Kill()
	{
		gameObject.SetActive(false);
		m_Transform.parent = null;
	}
}
