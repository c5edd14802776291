/*
 * Holds inspector references to the player ship sprite and to GUITexture and GUIText experience
 * display elements; no code here reads or assigns them.
 */
using UnityEngine;

public class PlayerHUD : MonoBehaviour 
{
	public SpriteBase m_PlayerShip;
	public Vector2 m_offset;
	
	public GUITexture m_GUITexture_ExperienceMeterFG;
	public GUITexture m_GUITexture_ExperienceMeterBG;
	public GUIText m_GUIText_NextLevel;
	public static PlayerHUD mSelf;
	
	private static float m_experienceBarWidthPercent = 0;
}
