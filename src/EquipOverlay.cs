/*
 * Re-initialises the equipment screen on demand. It visits every weapon mod window in the
 * two-dimensional grid, then the equip store window, and then checks only the checkbox whose
 * weapon set equals the player's current one.
 */
using UnityEngine;

public class EquipOverlay : MonoBehaviour 
{
	public static EquipOverlay mSelf;

	public StoreWindow m_Equip;
	
	void Awake () 
	{
		mSelf = this;
	}
	
	void Start () 
	{
		
	}

	public void Initialize()
	{
		for( int s=0; s < WeaponModWindow.mWeaponModWindows.GetLength(0); s++ )
		{
			for( int w=0; w < WeaponModWindow.mWeaponModWindows.GetLength(1); w++ )
			{
				WeaponModWindow.mWeaponModWindows[s,w].Initialize();
			}
		}
		m_Equip.Initialize();
		
		for( int i=0; i < CheckBox.mCheckBoxs.Length; i++ )
		{
			CheckBox.mCheckBoxs[i].SetChecked(LevelManager.mPlayerInfo.m_CurrentWeaponSet == CheckBox.mCheckBoxs[i].m_WeaponSet);
		}
	}

	void Update () 
	{
		
	}
}
