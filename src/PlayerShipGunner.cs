/*
 * Aims up to two ship gunners at enemies. Each frame a gunner turns toward its target and keeps
 * its weapon mount enabled while that target stays active, undetonated, entered and inside the
 * screen bounds. Otherwise it drops the target, disables the mount, turns back toward the forward
 * angle and searches for the nearest qualifying enemy. Gunners register in a shared two-slot array
 * that ActiveGunners counts.
 */
using UnityEngine;

public class PlayerShipGunner : MonoBehaviour {
	
	public static float mTrackingSpeedOffset = 0;
	public static PlayerShipGunner[] mPlayerShipGunners = new PlayerShipGunner[2];
	public WeaponMount m_WeaponMount;
	float m_TargetRotationSpeed = 250.0f;
	float m_ForardAngle = SharedCode.RadiansToDegrees(0.0f);
	GameObject m_WeaponMountGameObj;
	Transform m_LocalTransform;
	[HideInInspector]
	public SpriteBase m_Target;
	[HideInInspector]
	public MeshRenderer[] m_GunnerRenderers;
	
	void Awake() {
		m_GunnerRenderers = GetComponentsInChildren<MeshRenderer>();
		
		// The first gunner to wake takes slot 0; any later one is written into slot 1.
		if( mPlayerShipGunners[0] == null ) {
			mPlayerShipGunners[0] = this;
		} else {
			mPlayerShipGunners[1] = this;
		}
		
		m_WeaponMountGameObj = m_WeaponMount.gameObject;
	}
	
	public static int ActiveGunners {
		get {
			int numActiveGunners = 0;
			if( mPlayerShipGunners == null) { return numActiveGunners; }
			for( int i = 0; i < mPlayerShipGunners.Length; i++ ) {
				 if(mPlayerShipGunners[i] != null && mPlayerShipGunners[i].gameObject.activeInHierarchy ) { 
					numActiveGunners++; 
				}
			}
			return numActiveGunners;
		}
	}
	
	// Use this for initialization
	void Start () {
		m_LocalTransform = transform;
		m_WeaponMount.m_GunnerTransform = transform;
		m_Target = null;
		
		if( LevelManager.mPlayerInfo != null ) {
			m_WeaponMount.ApplyModsToProjectiles();
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		
		// The shared offset scales every gunner's turn rate; an offset of 0.2 gives 250 × 1.2 =
		// 300.
		float rotationSpeed = m_TargetRotationSpeed * (1.0f + mTrackingSpeedOffset);
		
		if( m_Target != null && m_Target.gameObject.activeInHierarchy && !m_Target.m_Detonating && m_Target.m_HasEnteredScreen && CameraHelper.mScreenBounds3D.Contains(m_Target.m_Transform.position) ) {
			
			SharedCode.RotateZTowardsObject(m_LocalTransform, m_Target.m_Transform, rotationSpeed );
			
			if( !m_WeaponMount.enabled ) {
				m_WeaponMount.enabled = true;
			}
			
		} else {
			
			// Clearing the target lets FindClosestTarget pick a new one in this same frame.
			m_Target = null;
			
			if( m_WeaponMount.enabled ) {
				m_WeaponMount.enabled = false;
			}
			
			Vector3 targetAngles = m_LocalTransform.eulerAngles;
			// Turns by at most rotationSpeed × deltaTime degrees this frame, the shorter way
			// round, without overshooting the forward angle.
			float newAngle = Mathf.MoveTowardsAngle( targetAngles.z, m_ForardAngle, rotationSpeed * Time.deltaTime );
			targetAngles.z = newAngle;
			m_LocalTransform.eulerAngles = targetAngles;
			
			FindClosestTarget();
		}
	}
	
	public void ToggleRenderers(bool enabled) {
		for( int i = 0; i < m_GunnerRenderers.Length; i++ ) {
			m_GunnerRenderers[i].enabled = enabled;
		}
	}
	
	void FindClosestTarget() {
		if( m_Target == null && SpriteBase.mAllSprites != null ) {
		
			float nearestDistance = 0;
			
			int numSprites = SpriteBase.mAllSprites.Length;
			
			for( int i = 0; i < numSprites; i++ ) {
				
				// Only enemies that Update would keep as a target are chosen.
				if( SpriteBase.mAllSprites[i].m_HasEnteredScreen && SpriteBase.mAllSprites[i].m_IsShootableEnemy && SpriteBase.mAllSprites[i].gameObject.activeInHierarchy && !SpriteBase.mAllSprites[i].m_Detonating && CameraHelper.mScreenBounds3D.Contains(SpriteBase.mAllSprites[i].m_Transform.position) ) {
					
					// Distance uses only x and y, ignoring depth.
					float distance = Vector2.Distance( new Vector2(m_LocalTransform.position.x, m_LocalTransform.position.y), new Vector2(SpriteBase.mAllSprites[i].m_Transform.position.x, SpriteBase.mAllSprites[i].m_Transform.position.y));
				
				 	// A nearestDistance of 0 marks that no candidate is kept yet, so the first
				 	// qualifying sprite is taken and later ones replace it only when closer.
				 	if( nearestDistance == 0 || (nearestDistance > 0 && distance < nearestDistance ) ) {
						nearestDistance = distance;
						m_Target = SpriteBase.mAllSprites[i];
					}
					
				}
				
			}
			
		}
	}
	
}
