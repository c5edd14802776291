/*
 * Awake replaces each assigned planet prefab with a live instance, so afterwards m_Planets refers
 * to the scene copies.
 */
using UnityEngine;

public class PlanetManager : MonoBehaviour 
{
	public Planet[] m_Planets; 

	void Awake ()
	{
    	for(int i=0;i < m_Planets.Length; i++)
    	{
    		m_Planets[i] = (Planet)Instantiate(m_Planets[i]);
    	}
    }
    
    void Update() 
    {

    }
}
