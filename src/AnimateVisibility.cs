/*
 * Blinks this object's mesh renderer and its children's renderers, keeping them on for
 * m_VisibleDuration seconds and off for m_HiddenDuration seconds. Initialize restarts the cycle in
 * the visible state, because a zero m_LastSwitch makes the next Update turn everything on and
 * start the visible wait.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class AnimateVisibility : MonoBehaviour 
{
    public float m_VisibleDuration = 1.0f;
    public float m_HiddenDuration = 1.0f;

    private float m_LastSwitch;
    private float m_WaitDuration;

    [HideInInspector]
    public MeshRenderer m_MeshRenderer;

    private MeshRenderer[] m_ChildMeshRenderers;

    private bool m_Enabled;

    private void Awake()
    {
        m_MeshRenderer = GetComponent<MeshRenderer>();
        // GetComponentsInChildren also returns this object's own renderer, so that renderer is set
        // twice by ToggleRenderers.
        m_ChildMeshRenderers = GetComponentsInChildren<MeshRenderer>();
    }

    public void Initialize()
    {
        m_LastSwitch = 0.0f;

        ToggleRenderers(true);
    }

    public void ToggleRenderers(bool enabled)
    {
        if (m_MeshRenderer != null)
        {
            m_MeshRenderer.enabled = enabled;
        }

        if (m_ChildMeshRenderers != null)
        {
            for (int i = 0; i < m_ChildMeshRenderers.Length; i++)
            {
                m_ChildMeshRenderers[i].enabled = enabled;
            }
        }

        m_Enabled = enabled;
    }
	
	// Update is called once per frame
	void Update()
	{
        // Zero marks a cycle that has not started. For example, with visible 0.5 and hidden 0.25
        // starting at time t, the renderers turn off after t plus 0.5 and turn back on about 0.25
        // seconds later.
        if (m_LastSwitch == 0.0f)
        {
            ToggleRenderers(true);

            m_LastSwitch = Time.time;
            m_WaitDuration = m_VisibleDuration;
        }
        else if (m_LastSwitch + m_WaitDuration < Time.time)
        {
            bool enabled = !m_Enabled;
            ToggleRenderers(enabled);
            
            if (enabled)
            {
                m_WaitDuration = m_VisibleDuration;
            }
            else
            {
                m_WaitDuration = m_HiddenDuration;
            }

            m_LastSwitch = Time.time;
        }
	}
}
