using UnityEngine;
using System.Collections;
using static SharedCode;

namespace SpaceCommando.Framework
{
	/// <summary>
	/// A saved moment of a mission: copies of the player and scene info, the ship's health, what
	/// is left of its shield, and where the backgrounds and planets were. LevelManager puts them
	/// back when the player continues from the checkpoint.
	/// </summary>
	public class CheckPoint
	{
		public PlayerInfo m_PlayerInfo;
		public SceneInfo m_SceneInfo;
		public int m_PlayerHealth;
		public float m_ShieldTimeRemaining;
		public ForceField.ShieldType m_ActiveShieldType;
		/// <summary>
		/// One Vector3[] of panel positions per background.
		/// </summary>
		public ArrayList m_BackgroundPositions = new ArrayList();
		public Vector3[] m_PlanetPositions;
		public Quaternion[] m_PlanetRotations;
		
		/// <summary>
		/// An empty checkpoint for the scene's planets and backgrounds, to be filled by LoadBackup.
		/// </summary>
		public CheckPoint(Planet[] planets, ScrollingBackground[] backgrounds)
		{
		}
		
		/// <summary>
		/// Takes the checkpoint now.
		/// </summary>
		public CheckPoint(PlayerInfo playerInfo, SceneInfo sceneInfo, Planet[] planets, ScrollingBackground[] backgrounds, PlayerShip playerShip)
		{
			playerInfo.CopyTo(ref m_PlayerInfo);
			sceneInfo.CopyTo(ref m_SceneInfo);
			
			m_PlayerHealth = playerShip.m_SpriteBase.m_Health;
			if(playerShip.m_ShieldStartTime > 0)
			{
				m_ShieldTimeRemaining = playerShip.ShieldTotalTimeout - (sceneInfo.m_Time - playerShip.m_ShieldStartTime);
				m_ActiveShieldType = playerShip.m_ShieldComponent.m_ShieldType;
			}
			
			if(backgrounds != null)
			{
				for(int i = 0; i < backgrounds.Length; i++)
				{
					Vector3[] panelPositions = new Vector3[backgrounds[i].m_Panels.Length];
					for(int panel = 0; panel < panelPositions.Length; panel++)
					{
						panelPositions[panel] = backgrounds[i].m_Panels[panel].position;
					}
					m_BackgroundPositions.Add(panelPositions);
				}
			}
			
			if(planets != null)
			{
				m_PlanetPositions = new Vector3[planets.Length];
				m_PlanetRotations = new Quaternion[planets.Length];
				for(int i = 0; i < planets.Length; i++)
				{
					m_PlanetPositions[i] = planets[i].transform.position;
					m_PlanetRotations[i] = planets[i].transform.localRotation;
				}
			}
		}
		
		/// <summary>
		/// Nothing in the game keeps a backup of a mission, so a scene always starts afresh.
		/// </summary>
		public static void LoadBackup_Awake()
		{
		}
		
		public bool LoadBackup()
		{
			return false;
		}
	}
}
