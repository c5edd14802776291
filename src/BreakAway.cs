/*
 * Makes an enemy sprite fly on briefly after entering the screen, then fire once and veer off
 * toward a random upward or downward heading. Spawn resets the timers. Update records the entry
 * time and starts the break after m_BreakAwayDelay. From then on it turns the sprite and points
 * its movement along its facing.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteBase))]
public class BreakAway : MonoBehaviour {
	public float m_BreakAwaySpeed = 1f;
	public float m_TurnAwaySpeed = 50f;
	public float m_BreakAwayDelay = 1f;
	private float m_TimeEnteredScreen;
	private bool m_BreakAwayStarted;
	private Vector3 m_InitialDirection, m_BreakAwayDirection;
	private EnemyPrimaryWeaponController m_EnemyPrimaryWeaponController;
	private SpriteBase m_SpriteBase;
	private static bool mLastAssignedBreakAway = false;
	private bool m_BreakAwayReversed = true;

	void Awake () {
		m_SpriteBase = GetComponent<SpriteBase>();

		m_SpriteBase.OnSpriteSpawn += new SpriteBase.OnSpriteSpawn_EventHandler( m_SpriteBase_OnSpriteSpawn );

		m_EnemyPrimaryWeaponController = GetComponent<EnemyPrimaryWeaponController>();
		
	}

	void m_SpriteBase_OnSpriteSpawn ( SpriteBase sender ) {
		m_InitialDirection = m_SpriteBase.Direction * .5f;
		m_BreakAwayStarted = false;
		m_TimeEnteredScreen = 0f;
	}

	void Update () {
		if ( PauseButton.mGamePaused ) return;

		// A stored time of 0 means not yet recorded, so recording repeats until the scene time is
		// non-zero.
		if ( m_TimeEnteredScreen == 0f && m_SpriteBase.m_HasEnteredScreen )
			m_TimeEnteredScreen = LevelManager.mSceneInfo.m_Time;

		if ( m_TimeEnteredScreen > 0f && !m_BreakAwayStarted && LevelManager.mSceneInfo.m_Time > m_TimeEnteredScreen + m_BreakAwayDelay ) {
			m_BreakAwayStarted = true;
			m_BreakAwayDirection = m_SpriteBase.Direction;
			// Random.Range with integer bounds excludes 2, so y is -1 or 1.
			m_BreakAwayDirection.y = Random.Range( 0,2 ) == 0 ? -1 : 1;

			if ( m_EnemyPrimaryWeaponController != null )
				m_EnemyPrimaryWeaponController.FirePrimaryWeapons();
		}

		if ( m_BreakAwayStarted ) {
			float rotateZ = SharedCode.RotateZToDirection( m_SpriteBase.m_Transform,m_BreakAwayDirection,m_TurnAwaySpeed );
			
			// Movement follows the current z angle, so the path bends gradually with the turn.
			Vector3 direction = SharedCode.CalculateVelocity3DFromAngle( SharedCode.DegreesToRadians( m_SpriteBase.m_Transform.eulerAngles.z ) ) * m_BreakAwaySpeed;
			
			m_SpriteBase.SetDirection( direction );
		}
	}
}
