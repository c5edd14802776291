/*
 * Spins the object's local rotation each frame by m_rotationSpeed degrees per second on each axis,
 * scaled by SpriteBase.mMovementSpeedOffset. It holds still while the game is paused, while
 * m_BypassRotation is set, or while an attached SpriteBase has not yet entered the screen. Each
 * enable resets the rotation to its Awake value and picks the speed again from the original value.
 */
using UnityEngine;
using System;

public class AnimateRotation : MonoBehaviour
{
    public Vector3 m_rotationSpeed;
    private Vector3 m_InitialRotationSpeed;
    public bool m_Alternate;
    public bool m_Randomize;
    private Quaternion m_DefaultRotation;

    private Transform m_Transform;
    private SpriteBase m_SpriteBase;

    [HideInInspector]
    public bool m_BypassRotation;

    private void Awake()
    {
        m_Transform = transform;
        m_DefaultRotation = m_Transform.localRotation;
        // The inspector speed is kept so that each OnEnable starts from it rather than from an
        // earlier reversed or randomized value.
        m_InitialRotationSpeed = m_rotationSpeed;
        m_SpriteBase = GetComponent<SpriteBase>();
    }
	
	// Use this for initialization
	void Start()
	{
	
	}

    private void Update()
    {
		if (PauseButton.mGamePaused)
		{
			return;
		}
		
        if (m_BypassRotation || m_SpriteBase != null && !m_SpriteBase.m_HasEnteredScreen)
        {
            return;
        }

        m_Transform.localRotation *= Quaternion.Euler(m_rotationSpeed * SpriteBase.mMovementSpeedOffset * Time.deltaTime);
    }

    private void OnEnable()
    {
        m_Transform.localRotation = m_DefaultRotation;

        if (m_Alternate)
        {
            // With m_Alternate set, each enable picks the base speed or its reverse.
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                m_rotationSpeed = -m_InitialRotationSpeed;
            }
            else
            {
                m_rotationSpeed = m_InitialRotationSpeed;
            }
        }
        else
        {
            m_rotationSpeed = m_InitialRotationSpeed;
        }

        if (m_Randomize)
        {
            // Each axis speed is drawn between minus and plus its value. For example, a z speed of
            // 90 gives anything from -90 to 90.
            m_rotationSpeed = new Vector3(
                UnityEngine.Random.Range(-m_rotationSpeed.x, m_rotationSpeed.x),
                UnityEngine.Random.Range(-m_rotationSpeed.y, m_rotationSpeed.y),
                UnityEngine.Random.Range(-m_rotationSpeed.z, m_rotationSpeed.z));
        }
    }
}
