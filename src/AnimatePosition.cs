/*
 * Moves the object back and forth along the direction of m_HoverSpeed, between a start point and a
 * switch point m_HoverDistance away. Each enable snaps it back to the start and sets it moving
 * forward. When either leg reaches the distance, the object is snapped exactly onto the end point,
 * so per-frame steps do not add up into drift.
 */
using UnityEngine;

public class AnimatePosition : MonoBehaviour 
{
    public float m_HoverDistance;
    public Vector3 m_HoverSpeed;

    private Vector3 m_InitPosition;
    private Vector3 m_SwitchPosition;

    private Transform m_Transform;

    private bool m_Forward = true;

    void Awake()
    {
        m_Transform = transform;
        // Recorded before the first OnEnable, which puts the object back here.
        SetInitPosition();
    }

    void Start()
    {
        // Recording again in Start makes a position set between Awake and Start the new start
        // point.
        SetInitPosition();
    }

    public void SetInitPosition()
    {
        m_InitPosition = m_Transform.position;
        // The switch point lies m_HoverDistance away along m_HoverSpeed.
        m_SwitchPosition = m_InitPosition + (m_HoverSpeed.normalized * m_HoverDistance);
    }

    public void Initialize()
    {
        m_Forward = true;
        m_Transform.position = m_InitPosition;
        m_SwitchPosition = m_InitPosition + (m_HoverSpeed.normalized * m_HoverDistance);
    }

    void OnEnable()
    {
        Initialize();
    }

	// Update is called once per frame
	void Update()
	{
        if (m_Forward)
        {
            if (Vector3.Distance(m_Transform.position, m_InitPosition) < m_HoverDistance)
            {
                m_Transform.Translate(m_HoverSpeed * Time.deltaTime, Space.World);
            }
            else
            {
                m_Forward = false;
                m_Transform.position = m_SwitchPosition;
            }
        }
        else
        {
            // The backward leg measures its distance from the switch point, so it ends once the
            // object is m_HoverDistance back toward the start.
            if (Vector3.Distance(m_Transform.position, m_SwitchPosition) < m_HoverDistance)
            {
                m_Transform.Translate(m_HoverSpeed * -Time.deltaTime, Space.World);
            }
            else
            {
                m_Forward = true;
                m_Transform.position = m_InitPosition;
            }
        }
	}
}
