/*
 * Body that circles its parent planet's position around m_OrbitAxis, and can be unparented in
 * Awake so that it moves in world space. Its own spin runs only while it is visible, but the orbit
 * continues while hidden; a pause stops both.
 */
using UnityEngine;

public class PlanetOrbiter : MonoBehaviour 
{ 
	public Planet m_OrbitParent;
	public float m_OrbitSpeed = 50f;
	public Vector3 m_OrbitAxis = Vector3.up; 
	public Vector3 m_RotationSpeed;
	private Transform m_LocalTransform;
	
	private bool m_Visible;
	public bool m_DetachFromParent; 
	
	public bool Visible 
	{
		get{return m_Visible;}
	}
	
    void Awake()
    {
    	m_LocalTransform = transform;
    	
    	if(m_DetachFromParent)
    	{
			// free thy movements! 
    		m_LocalTransform.parent = null; 
    	}
    }
    
	void Start()
	{
    	 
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
		}
    	// The orbit uses degrees per second times deltaTime, so its rate does not depend on frame
    	// rate, unlike the per-frame spin above.
    	m_LocalTransform.RotateAround (m_OrbitParent.m_LocalTransform.position, m_OrbitAxis, m_OrbitSpeed * Time.deltaTime);
	}
	
	public void ToggleVisibilty(bool Show)
	{
		m_Visible = Show;
		if(GetComponent<Renderer>() != null)
		{
			GetComponent<Renderer>().enabled = Show;
		}
	}
}
