/*
 * Makes a seeking enemy circle the player on contact. When the player enters this trigger while
 * seeking is on, seeking stops, the orbit reverses its axis and targets the player, and the ship
 * faces the player and fires. One second later, BreakLoop drops the orbit and starts a 3-second
 * dodge away from the seek target, after which seeking is switched back on.
 */
using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
public class EnemyOrbit : MonoBehaviour {
	public OrbitAroundObject m_OrbitAroundObject;
	public EnemySeek m_EnemySeek;
	public EnemyShip m_EnemyShip;
	private SpriteBase m_SpriteBase;
	private Transform m_Transform;
	private float m_DodgeStarted;
	private float m_DodgeDuration;
	private float m_TurnAwaySpeed = 25f;
	private bool m_DirectionSwitch;
	
	private float m_speed = .05f;
	
	void Awake () {
		m_Transform = transform;
		m_SpriteBase = m_EnemyShip.GetComponent<SpriteBase>();
		// Firing is left to this script, which fires while orbiting.
		m_EnemySeek.m_DisableFiring = true;
	}

	void Start () {		
	}

	void Update () {
		// For example, with contact at t = 0, the ship orbits and fires until 1 s, dodges until 4
		// s, and then seeking resumes.
		if ( m_DodgeStarted > 0f && m_DodgeStarted + m_DodgeDuration > LevelManager.mSceneInfo.m_Time ) {
			DodgePlayer();
		} else {
			if ( m_OrbitAroundObject.m_TargetObject != null ) {
				SharedCode.RotateZTowardsObject( m_SpriteBase.m_Transform,m_OrbitAroundObject.m_TargetObject,360f,1f );
				m_EnemyShip.FirePrimaryWeapons();
			}

			if ( m_DodgeStarted > 0f ) {
				m_EnemySeek.enabled = true;
				m_DodgeStarted = 0f;
			}
		}
	}

	private void DodgePlayer () {
		Vector3 direction = ( m_EnemySeek.m_Target.m_Transform.position - m_EnemyShip.m_SpriteBase.m_Transform.position ) * -1f;
		
		float rotateZ = SharedCode.RotateZToDirection( m_EnemyShip.m_SpriteBase.m_Transform,direction,m_TurnAwaySpeed );
		
		Vector3 newDirection = SharedCode.CalculateVelocity3DFromAngle( SharedCode.DegreesToRadians( m_EnemyShip.m_SpriteBase.m_Transform.eulerAngles.z ) ) * m_speed;
		
		m_EnemyShip.m_SpriteBase.SetDirection( newDirection );
	}

	private void BreakLoop () {
		m_OrbitAroundObject.m_TargetObject = null;
		m_DodgeDuration = 3f;
		m_DodgeStarted = LevelManager.mSceneInfo.m_Time;
		m_DirectionSwitch = !m_DirectionSwitch;
	}
	
	void OnTriggerEnter ( Collider collider ) {
		SpriteBase spriteBase = collider.GetComponent<SpriteBase>();

		if ( spriteBase != null && spriteBase.m_LayerName == "Player" ) {
			if ( m_EnemySeek.enabled ) {
				m_OrbitAroundObject.m_TargetObject = spriteBase.m_Transform;
				m_OrbitAroundObject.m_Axis *= -1f;
				
				m_EnemySeek.enabled = false;

				// The string must match BreakLoop's name for the delayed call to happen.
				Invoke( "BreakLoop",1f );
			}
		}
	}

}
