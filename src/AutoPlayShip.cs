/*
 * Rolls or tilts a ship model about m_RollAxis on command. Each Update turns it by a frame-scaled
 * step until the accumulated amount reaches a target, then eases it back to its starting rotation.
 * Rolls aim for a full turn, and tilts aim for 45 degrees at a quarter of the roll speed. The
 * public methods only choose the action and the target.
 */
using UnityEngine;

public class AutoPlayShip : MonoBehaviour {
	public enum Actions { RollLeft, RollRight, TiltLeft, TiltRight, LevelTilt, None }
	private Transform m_Transform;
	public float m_RollSpeed = 100f;
	public float m_MoveSpeed = 5f;
	public Vector3 m_RollAxis;
	private Vector3 m_InitialRotationEuler;
	private Quaternion m_InitialRotation;
	private Vector3 m_AmountRolled = Vector3.zero;
	private Vector3 m_StartPosition = Vector3.zero;
	private float m_TargetMagnitude;
	private Actions m_Action = Actions.None;
	private int m_ActionIndex;
	private float m_ActionDelay;
	
	void Awake () {
		m_Transform = transform;
		m_InitialRotationEuler = m_Transform.rotation.eulerAngles;
		m_InitialRotation = m_Transform.rotation;
	}

	void Start () {		
	}

	public void RollLeft () {
		m_Action = Actions.RollLeft;
		// The target subtracts what is already rolled. For example, starting level with a
		// unit-length axis at speed 100, a full roll takes 3.6 seconds.
		m_TargetMagnitude = 360f - m_AmountRolled.magnitude;
	}

	public void RollRight () {
		m_Action = Actions.RollRight;
		m_TargetMagnitude = 360f - m_AmountRolled.magnitude;
	}

	public void TiltLeft () {
		m_Action = Actions.TiltLeft;
		// At a quarter of m_RollSpeed, a 45-degree tilt with a unit axis and speed 100 takes 1.8
		// seconds.
		m_TargetMagnitude = 45f - m_AmountRolled.magnitude;
	}

	public void TiltRight () {
		m_Action = Actions.TiltRight;
		m_TargetMagnitude = 45f - m_AmountRolled.magnitude;
	}

	public void LevelTilt () {
		m_Action = Actions.LevelTilt;
	}
	
	void Update () {
		switch ( m_Action ) {
		case Actions.LevelTilt:
			// Turns at most 1 degree per frame, not scaled by frame time, and the action stays
			// LevelTilt until another command arrives.
			m_Transform.rotation = Quaternion.RotateTowards( m_Transform.rotation,m_InitialRotation,1f );
			m_AmountRolled = Vector3.zero;			
			break;
		case Actions.RollLeft:
			if ( m_AmountRolled.magnitude < m_TargetMagnitude ) {
				Vector3 delta = m_RollAxis * Time.deltaTime * m_RollSpeed;
				m_AmountRolled += delta;
				m_Transform.rotation *= Quaternion.Euler( delta );
			} else
				LevelTilt();
			break;
		case Actions.RollRight:
			if ( m_AmountRolled.magnitude < m_TargetMagnitude ) {
				Vector3 delta = -m_RollAxis * Time.deltaTime * m_RollSpeed;
				m_AmountRolled += delta;
				m_Transform.rotation *= Quaternion.Euler( delta );
			} else
				LevelTilt();
			break;
		case Actions.TiltLeft:
			if ( m_AmountRolled.magnitude < m_TargetMagnitude ) {
				Vector3 delta = m_RollAxis * Time.deltaTime * m_RollSpeed * .25f;
				m_AmountRolled += delta;
				m_Transform.rotation *= Quaternion.Euler( delta );
			} else
				LevelTilt();
			break;
		case Actions.TiltRight:
			if ( m_AmountRolled.magnitude < m_TargetMagnitude ) {
				Vector3 delta = -m_RollAxis * Time.deltaTime * m_RollSpeed * .25f;
				m_AmountRolled += delta;
				m_Transform.rotation *= Quaternion.Euler( delta );
			} else
				LevelTilt();
			break;
		}
	}

}
