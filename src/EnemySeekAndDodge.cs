/*
 * Steers an enemy ship toward the player, fires when it is aimed and in range, then veers away for
 * m_DodgeDuration before seeking again. Update switches between a seek branch and a dodge branch
 * timed by m_DodgeStarted. The dodge branch runs only once no invoked shots are pending. Spawn,
 * detonate and kill handlers reset or disable the script.
 */
using UnityEngine;

[RequireComponent(typeof(EnemyShip))]
public class EnemySeekAndDodge : MonoBehaviour {
	public SpriteBase m_Target;
	public float m_TurnSpeed = 50f;
	public float m_TurnAwaySpeed = 25f;
	public float m_MaxDegrees = 80f;
	public float m_TiltSpeed = 50f;
	public float m_FireRange = 10f;
	public float m_FireRadius = 15f;
	public float m_DodgeDuration = 3f;

	[HideInInspector]
	public EnemyShip m_EnemyShip;
	private float m_DodgeStarted;

	private float m_speed = .05f;

	void Awake () {
		m_EnemyShip = GetComponent<EnemyShip>();

		// Turn speed grows by a quarter per multiplier step; for example, 50 with a multiplier of
		// 2 becomes 75.
		m_TurnSpeed += ( m_TurnSpeed * .25f ) * MissionSpawnManager.DifficultyMultiplier;
	}

	void OnSpawn () {
		enabled = true;
		m_Target = null;
		m_speed = m_EnemyShip.m_SpriteBase.Direction.magnitude;
		m_DodgeStarted = 0f;
		// With automatic firing off, this script's Update decides when the primary weapon fires.
		if ( m_EnemyShip.m_PrimaryWeapon != null )
			m_EnemyShip.m_PrimaryWeapon.m_FireAutomatically = false;
	}

	void OnDetonate () {
		m_Target = null;
		enabled = false;
	}

	void OnKill () {
		m_Target = null;
		enabled = false;
	}

	void Start () {
		m_EnemyShip.m_SpriteBase.m_IgnoreScreenBounds = true;
		m_EnemyShip.m_SpriteBase.OnSpriteEnteredScreen += new SpriteBase.OnSpriteEnteredScreen_EventHandler( m_SpriteBase_OnSpriteEnteredScreen );
	}

	void m_SpriteBase_OnSpriteEnteredScreen ( SpriteBase sender ) {
		// Only a sprite that was out of bounds for at least half a second is turned to face the
		// player on re-entry.
		if ( m_EnemyShip.m_SpriteBase.TimeOutOfBounds >= .5f )
			m_EnemyShip.FacePlayer();
		      
	}

	
	void Update () {
		if ( m_Target != null && m_Target.gameObject.activeInHierarchy ) {
			if ( m_EnemyShip.m_PrimaryWeapon.InvokedShotsPending <= 0 && m_DodgeStarted > 0f ) {
				if ( m_DodgeStarted + m_DodgeDuration > LevelManager.mSceneInfo.m_Time ) {
					Vector3 direction = ( m_Target.m_Transform.position - m_EnemyShip.m_SpriteBase.m_Transform.position ) * -1f;
					
					float rotateZ = SharedCode.RotateZToDirection( m_EnemyShip.m_SpriteBase.m_Transform,direction,m_TurnAwaySpeed );
					
					Vector3 newDirection = SharedCode.CalculateVelocity3DFromAngle( SharedCode.DegreesToRadians( m_EnemyShip.m_SpriteBase.m_Transform.eulerAngles.z ) ) * m_speed;
					
					m_EnemyShip.m_SpriteBase.SetDirection( newDirection );
				} else {
					m_DodgeStarted = 0f;
				}
			} else {
				float degreesRemaining = SharedCode.RotateZTowardsObject( m_EnemyShip.m_SpriteBase.m_Transform,m_Target.m_Transform,m_TurnSpeed );

				if ( m_EnemyShip.m_PrimaryWeapon.InvokedShotsPending > 0 ) {
					// While shots are pending, the dodge start keeps moving to now, so the dodge
					// lasts m_DodgeDuration after the last pending frame. For example, shots
					// pending until 10.4 s with a duration of 3 give a dodge until 13.4 s.
					m_DodgeStarted = LevelManager.mSceneInfo.m_Time;
				} else if ( Mathf.Abs( degreesRemaining ) < m_FireRadius && IsPlayerInRange ) {
					// Firing needs aim within m_FireRadius degrees either side plus range, and it
					// also starts the dodge timer.
					m_EnemyShip.FirePrimaryWeapons();
					m_DodgeStarted = LevelManager.mSceneInfo.m_Time;
				}
				
				Vector3 direction = SharedCode.CalculateVelocity3DFromAngle( SharedCode.DegreesToRadians( m_EnemyShip.m_SpriteBase.m_Transform.eulerAngles.z ) ) * m_speed;
				
				m_EnemyShip.m_SpriteBase.SetDirection( direction );
			}
		} else {
			FindNextTarget();
		}
	}

	private bool IsPlayerInRange {
		get {
			// A range of 0 means no limit; otherwise the player must exist and be within
			// m_FireRange by CalculateDistance2D.
			return
				m_FireRange == 0f ||
				( PlayerShip.mSelf != null &&
				SharedCode.CalculateDistance2D( PlayerShip.mSelf.m_Transform.position,m_EnemyShip.m_SpriteBase.m_Transform.position ) <= m_FireRange );
		}
	}

	private void TiltWings ( float degreesRemaining ) {
		float zRot = 0f;
		float yRot = 0f;

		Vector3 angles = m_EnemyShip.m_SpriteBase.m_Transform.eulerAngles;

		yRot = angles.x;

		if ( degreesRemaining < 0f && yRot < m_MaxDegrees ) {
			zRot = Mathf.MoveTowardsAngle( yRot,m_MaxDegrees * -degreesRemaining,m_TiltSpeed * Time.deltaTime );
		} else if ( degreesRemaining > 0f && yRot > -m_MaxDegrees ) {
			zRot = Mathf.MoveTowardsAngle( yRot,-m_MaxDegrees * degreesRemaining,m_TiltSpeed * Time.deltaTime );
		} else {
			zRot = Mathf.MoveTowardsAngle( yRot,0f,m_TiltSpeed * Time.deltaTime );
		}

		angles.x = zRot;
		m_EnemyShip.m_SpriteBase.m_Transform.eulerAngles = angles;
	}

	private void FindNextTarget () {
		// Only an empty target is replaced, so a target that is set but inactive is kept and the
		// ship's direction is left unchanged.
		if ( m_Target == null && PlayerShip.mSelf != null )
			m_Target = PlayerShip.mSelf.m_SpriteBase;
	}


}
