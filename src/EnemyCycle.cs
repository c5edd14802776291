/*
 * Moves an enemy sprite in a straight line until it is well inside the right screen edge, then
 * circles it around a centre point at radius m_OrbitOffset. Spawn resets the state and picks the
 * circling direction from whether the sprite spawned above y = 0. Update takes over positioning
 * once the sprite has entered the screen, and can also spin it about its local right axis.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteBase))]
public class EnemyCycle : MonoBehaviour {
	[HideInInspector]
	public Vector3 m_CenterPosition;
	[HideInInspector]
	public bool m_CycleClockwise = true;

	public float m_RotationSpeed;
	public float m_OrbitSpeed = 50f;
	public float m_OrbitOffset = 1f;

	[HideInInspector]
	private SpriteBase m_SpriteBase;
	private float m_CurrentAngle;
	private float m_TimeEnteredScreen;
	private bool m_EnteringScreen;
	private static bool mLastCycleDirection = false;
	
	void Awake () {
		m_SpriteBase = GetComponent<SpriteBase>();
		m_SpriteBase.OnSpriteSpawn += new SpriteBase.OnSpriteSpawn_EventHandler( m_SpriteBase_OnSpriteSpawn );
	}

	void m_SpriteBase_OnSpriteSpawn ( SpriteBase sender ) {
		m_TimeEnteredScreen = 0f;
		m_EnteringScreen = true;
		m_SpriteBase.m_ExternalTranslation = false;
		m_CurrentAngle = 270f;
		m_CycleClockwise = m_SpriteBase.m_Transform.position.y > 0f;
	}

	void Update () {
		if ( PauseButton.mGamePaused )
			return;

		if ( m_TimeEnteredScreen == 0f && m_SpriteBase.m_HasEnteredScreen ) {
			m_TimeEnteredScreen = LevelManager.mSceneInfo.m_Time;
			m_SpriteBase.m_ExternalTranslation = true;
			m_CenterPosition = m_SpriteBase.m_Transform.position;
		}

		if ( m_EnteringScreen )
			if ( m_SpriteBase.m_Transform.position.x + ( m_OrbitOffset * 2f ) < CameraHelper.mScreenBounds3D.m_Right ) {
				m_EnteringScreen = false;
				m_CenterPosition = m_SpriteBase.m_Transform.position + (new Vector3( m_OrbitOffset,0f,0f ));
			}

		if ( m_SpriteBase.m_HasEnteredScreen && m_TimeEnteredScreen > 0f ) {	
			if ( m_SpriteBase.m_ExternalTranslation && m_EnteringScreen ) {
				// While entering, this script moves the centre along Direction and snaps the
				// sprite to it.
				m_CenterPosition += m_SpriteBase.Direction * SpriteBase.mMovementSpeedOffset * Time.deltaTime;
			}

			if ( !m_EnteringScreen ) {
				m_SpriteBase.m_Transform.position = SharedCode.GetCircumferencePoints3( m_OrbitOffset,m_CenterPosition,m_CurrentAngle );
				
				// The angle grows when m_CycleClockwise and shrinks otherwise; at the default 50
				// degrees per second, one circle takes 7.2 seconds.
				if ( m_CycleClockwise )
					m_CurrentAngle = SharedCode.WrapDegrees( m_CurrentAngle + ( m_OrbitSpeed * Time.deltaTime ) );
				else
					m_CurrentAngle = SharedCode.WrapDegrees( m_CurrentAngle - ( m_OrbitSpeed * Time.deltaTime ) );
			} else {
				m_SpriteBase.m_Transform.position = m_CenterPosition;
			}
		}

		if ( m_RotationSpeed != 0f ) m_SpriteBase.m_Transform.RotateAroundLocal( Vector3.right,( m_CycleClockwise ? -m_RotationSpeed : m_RotationSpeed ) * SpriteBase.mMovementSpeedOffset * Time.deltaTime );

	}


}
