/*
 * Background planet that spins and drifts on each unpaused frame while visible, and hides itself
 * ten seconds after it leaves the screen, provided it has been on screen before. Start records the
 * starting pose and gathers the child orbiters. ResetPlanet restores that pose and clears the
 * flags so the cycle can repeat. Visibility changes are passed on to every orbiter found in Start.
 */
using UnityEngine;

public class Planet : MonoBehaviour 
{
	public Vector3 m_RotationSpeed;
	public Vector3 m_Velocity;
	/// <summary>
	/// Set on the first frame inside the screen bounds, so a planet that starts off screen is not
	/// hidden before it arrives.
	/// </summary>
	private bool m_HasEnteredScreen; 
	private bool m_Visible;
	private bool m_KillTriggered;
	
	[HideInInspector]
	public Transform m_LocalTransform; 
	
	private PlanetOrbiter[] m_PlanetOrbiters;
	
	private Vector3 m_InitialPosition;
	private Quaternion m_InitialRotation;
	
	public bool Visible
	{
		get{return m_Visible;}
	}
	
    void Awake()
    {
		m_LocalTransform = transform; 
    }
    
	void Start()
	{
		m_InitialPosition = m_LocalTransform.position;
		m_InitialRotation = m_LocalTransform.localRotation;
		
		m_PlanetOrbiters = GetComponentsInChildren<PlanetOrbiter>();
		ToggleVisibilty(true);
	}
    
    public void ResetPlanet()
    {
		m_LocalTransform.position = m_InitialPosition;
		m_LocalTransform.localRotation = m_InitialRotation;
		m_HasEnteredScreen = false;
		m_KillTriggered = false;
		
		ToggleVisibilty(true);
    }
    
    public void Hide()
    {
    	ToggleVisibilty(false);
    }
    
	public void ToggleVisibilty(bool Show)
	{
		m_Visible = Show;
		// The planet itself may have no Renderer; the orbiters are toggled either way.
		if(GetComponent<Renderer>() != null)
		{
			GetComponent<Renderer>().enabled = Show;
		}
		
		// Null until Start runs, so an earlier toggle affects only the planet's own renderer.
		if(m_PlanetOrbiters != null)
		{
			for(int i=0;i < m_PlanetOrbiters.Length; i++)
			{
				m_PlanetOrbiters[i].ToggleVisibilty(Show);
			}
		}
	}

	void Update()
	{
		if(PauseButton.mGamePaused)
		{
			return;
		}
		if(m_Visible)
		{
			m_LocalTransform.rotation *= Quaternion.Euler(m_RotationSpeed);
			m_LocalTransform.Translate(m_Velocity, Space.World);
			
			if(CameraHelper.mScreenBounds3D.NotContains(m_LocalTransform.position))
			{
				if(m_HasEnteredScreen && !m_KillTriggered)
				{
					// Hide runs 10 seconds after leaving the screen; m_KillTriggered stops
					// repeated Invokes until ResetPlanet clears it.
					Invoke("Hide", 10);
					m_KillTriggered = true; 
				}
			}
			else 
			{
				if(!m_HasEnteredScreen)
				{
					m_HasEnteredScreen = true;
				}
			}
		}
	}
}
