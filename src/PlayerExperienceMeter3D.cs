/*
 * Experience bar drawn by sliding the texture offset of a foreground mesh, with a label that shows
 * the next level number. IncrementExperience adds to the player info's experience, turns each full
 * level's worth into a level-up, and then redraws the bar. Each level-up raises the requirement by
 * the experience multiplier and grants an attribute point. It also reloads the ship's armor and
 * health, shows a floating message and an effect, and calls the nuke detonation. The static
 * methods rely on mSelf, which Awake sets.
 */
using UnityEngine;

public class PlayerExperienceMeter3D : MonoBehaviour 
{
	public static PlayerExperienceMeter3D mSelf;
	
	public MeshRenderer m_MeshFG;
	private string textureName = "_MainTex";
	
	private Vector2 m_Tiling = new Vector2(.5f, 0f);
	private Vector2 m_Offset;
	
	private float m_OffsetWhenEmpty = -.5f;  
	private float m_experienceBarWidthPercent = 0;
	
	public TextMesh m_NextLevelValue;
	
    void Awake()
    {
    	mSelf = this;
    	m_NextLevelValue.text = "1";
    }
    
    void Start()
	{
		UpdateExperienceBarSize();
	}
	
	void Update()
	{
    
	}
	
	public void Initialize()
	{
		m_experienceBarWidthPercent = 0;
		UpdateExperienceBarSize();
	}
	
	public void UpdateExperienceBarSize()
	{
		// Zero marks the per-level step as needing a recompute, as -.5 / experience needed. With
		// 100 needed and 50 earned, the offset is -.5 + .25 = -.25, and it reaches 0 at a full
		// level.
		if(m_experienceBarWidthPercent == 0)
		{
			m_experienceBarWidthPercent = m_OffsetWhenEmpty / LevelManager.mPlayerInfo.m_ExperienceToNextLevel;
		}
		m_Offset.x = m_OffsetWhenEmpty - (m_experienceBarWidthPercent * LevelManager.mPlayerInfo.m_ExperienceThisLevel); 
		m_MeshFG.material.SetTextureOffset(textureName, m_Offset);
	} 
	
	/// <summary>
	/// Always false, so the early return in IncrementExperience is never taken.
	/// </summary>
	public static bool IsExperienceDisabled() 
	{ 
		return false;
	}
	
    public static void IncrementExperience(int experience)
    {                
    	if(IsExperienceDisabled())
    	{
    		return;
    	}
		
		LevelManager.mPlayerInfo.m_ExperienceThisLevel += experience;
		LevelManager.mPlayerInfo.m_ExperienceTotalCurrent += experience; 
		
		// A loop, so one large award can pass several levels; the check for a positive requirement
		// keeps a zero requirement from looping forever. With 100 needed and a multiplier of 1.5,
		// 250 levels up once and leaves 150, which then meets the new 150 and levels up again,
		// leaving 0.
		while(LevelManager.mPlayerInfo.m_ExperienceThisLevel >= LevelManager.mPlayerInfo.m_ExperienceToNextLevel && LevelManager.mPlayerInfo.m_ExperienceToNextLevel > 0)
		{
			LevelManager.mPlayerInfo.m_ExperienceThisLevel -= LevelManager.mPlayerInfo.m_ExperienceToNextLevel;
			IncrementLevel(); 
		}
		
		mSelf.UpdateExperienceBarSize(); 
    } 

    public static void IncrementLevel()
    {        
		LevelManager.mPlayerInfo.m_Level ++;
		mSelf.m_NextLevelValue.text = (LevelManager.mPlayerInfo.m_Level + 1).ToString();
		// The cast truncates: 100 * 1.25 = 125, but 101 * 1.25 = 126.25 becomes 126.
		LevelManager.mPlayerInfo.m_ExperienceToNextLevel = (int)(LevelManager.mPlayerInfo.m_ExperienceToNextLevel * LevelManager.mPlayerInfo.m_ExperienceMultiplier);
		// Makes UpdateExperienceBarSize recompute its step for the new requirement.
		mSelf.m_experienceBarWidthPercent = 0f; 
		LevelManager.mPlayerInfo.m_AttributePoints ++; 
		PauseButton.mSelf.m_NewAttributePointEarnedThisRound = true;
		
		// All armor
		PlayerShip.mSelf.LoadArmorAndHealth();   
		PlayerHealthMeter3D.mSelf.UpdateBlocks(); 
		ScrollingText scrollingText; 
		
		if(ScrollingTextManager.GetAvailableScrollingText(out scrollingText))
		{
			scrollingText.m_LocalTransform.localScale = scrollingText.m_LocalTransform.localScale * 1.5f;
			scrollingText.ShowScrolling("LEVEL UP!", new Vector3(PlayerShip.mSelf.m_SpriteBase.m_Transform.position.x,PlayerShip.mSelf.m_SpriteBase.m_Transform.position.y, -1f), new Vector2(0f, .01f), 2f, ScrollingTextManager.MaterialColor.Cyan);
		}
		
		WeaponButton.DetonateNukeExternal();
		PlayerLevelUpEmitter.mSelf.Show(2, PlayerShip.mSelf.m_SpriteBase.m_Transform.position);
    } 
    
    private void ShowAdvancedRankPrompt()
    {
    	AdvancedRankPrompt.mSelf.Show();
    }
}
