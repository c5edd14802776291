/*
 * Shows the player's level and total experience as text; Initialize reads
 * LevelManager.mPlayerInfo, and mSelf is set in Start, not Awake.
 */
using UnityEngine;

public class PlayerStats : MonoBehaviour
{
	public TextMesh m_Level;
	public TextMesh m_Experience;
	public TextMesh m_ExpPoints;
	
	public static PlayerStats mSelf;
	
	void Start ()
	{
		mSelf = this;
	}

	public void Initialize()
	{
		m_Level.text = "Level: " + LevelManager.mPlayerInfo.m_Level;
		m_Experience.text = "Experience: " + LevelManager.mPlayerInfo.m_ExperienceTotalCurrent;
	}
	void Update ()
	{

	}
}
