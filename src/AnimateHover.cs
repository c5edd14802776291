/*
 * Bobs the object up and down in world space between its recorded start height and that height
 * plus m_HoverDistance, at m_HoverSpeed units per second. Initialize records the current position
 * as the new start again, so call it after moving the object.
 */
using UnityEngine;

public class AnimateHover : MonoBehaviour
{
    public float m_HoverDistance;
    public float m_HoverSpeed;

    private Vector3 m_InitPosition;
    private Transform m_Transform;
    private bool m_Rising = true;

    private void Awake()
    {
        m_Transform = transform;

        Initialize();
    }

    public void Initialize()
    {
        m_InitPosition = m_Transform.position;
    }

	// Update is called once per frame
	void Update()
	{
        if (m_Rising)
        {
            // The direction flips only on the frame after a bound is passed, so each end can
            // overshoot by up to one frame's step.
            if (m_Transform.position.y < m_InitPosition.y + m_HoverDistance)
            {
                m_Transform.Translate(new Vector3(0.0f, m_HoverSpeed * Time.deltaTime, 0.0f), Space.World);
            }
            else
            {
                m_Rising = false;
            }
        }
        else
        {
            if (m_Transform.position.y > m_InitPosition.y)
            {
                m_Transform.Translate(new Vector3(0.0f, -m_HoverSpeed * Time.deltaTime, 0.0f), Space.World);
            }
            else
            {
                m_Rising = true;
            }
        }
	}
}
