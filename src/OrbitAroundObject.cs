/*
 * Turns this object around a target each frame, except while the game is paused. The pivot is the
 * target's position plus m_OffsetRotationCenter. The axis is either the fixed m_Axis or one of the
 * target's current local directions, so the orbit tilts as the target turns. With no target,
 * nothing moves.
 */
using UnityEngine;

public class OrbitAroundObject : MonoBehaviour {

	public enum RotationAxis{
		Manual,
		TargetRight,
		TargetForward,
		TargetUp,
	}
	
	public Transform m_TargetObject;
	public float m_rotationSpeed;
	public Vector3 m_Axis = Vector3.forward;

	Transform m_Transform;
	public RotationAxis m_RotationAxis;
	
	public Vector3 m_OffsetRotationCenter;
	
	public bool m_DetachFromParent;

	// Use this for initialization
	void Awake () {
		//cache transform for performance
		m_Transform = transform;
		
		// Once detached, only the orbit moves this object, not a former parent's motion.
		if (m_DetachFromParent && m_Transform.parent != null)
		{
			m_Transform.parent = null;
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		if (PauseButton.mGamePaused)
		{
			return;
		}
		
		if (m_TargetObject != null)
		{
			switch(m_RotationAxis){
			    case RotationAxis.Manual:
				    // The angle is in degrees per frame: m_rotationSpeed 90 at 0.02 s per frame
				    // turns 1.8 degrees.
				    m_Transform.RotateAround(m_TargetObject.position + m_OffsetRotationCenter, m_Axis, m_rotationSpeed * Time.deltaTime);
				    break;
				
			    case RotationAxis.TargetForward:
				    m_Transform.RotateAround(m_TargetObject.position + m_OffsetRotationCenter, m_TargetObject.forward, m_rotationSpeed * Time.deltaTime);
				    break;
				
			    case RotationAxis.TargetRight:
				    m_Transform.RotateAround(m_TargetObject.position + m_OffsetRotationCenter, m_TargetObject.right, m_rotationSpeed * Time.deltaTime);
				    break;
				
				case RotationAxis.TargetUp:
				    m_Transform.RotateAround(m_TargetObject.position + m_OffsetRotationCenter, m_TargetObject.up, m_rotationSpeed * Time.deltaTime);
				    break;
			}
		}
	}
}
