/*
 * Handles one slot in a weapon mod window for a given weapon set and mod category, reading equip
 * counts from LevelManager.mPlayerInfo.m_WeaponModifiers indexed as [set, type]. SetType binds the
 * slot and redraws its icons. GetDragableType picks the weapon type to show, preferring an
 * equipped binder in the Enhancer category, and GetCompoundDetails supplies extra icons for
 * enhancers stacked under a binder. IncrementCount edits the shared count array and refreshes the
 * text and icons. Update starts a drag in the matching WeaponModWindow when the left mouse button
 * is pressed over the icon.
 */
using UnityEngine;
using System;

public class WeaponModWindowItem : MonoBehaviour
{
		[HideInInspector]
		public Transform m_Transform;
		public TextMesh m_CountText;
	
		public MeshRenderer m_IconMesh;
		private AtlasSprite m_IconMeshAtlasSprite;
		[HideInInspector]
		public WeaponModWindow.WeaponSet m_WeaponSet;
		[HideInInspector]
		private WeaponModWindow.ModCategory m_ParentModWindowCategory;
		
		public MeshRenderer[] m_CompoundIconMeshes;
		/// <summary>
		/// Filled in Awake and index-matched to m_CompoundIconMeshes; a mesh without an AtlasSprite
		/// leaves its entry null.
		/// </summary>
		public AtlasSprite[] m_CompoundIconMesheAtlasSprites;
	
		public string m_CameraTag;
		private Camera m_Camera;
	

    void Awake()
    {
			m_Transform = transform;
			m_IconMeshAtlasSprite = m_IconMesh.GetComponent<AtlasSprite> ();
			//init atlas sprites
			m_CompoundIconMesheAtlasSprites = new AtlasSprite[m_CompoundIconMeshes.Length];
			for (int i = 0; i < m_CompoundIconMeshes.Length; i++) {
				m_CompoundIconMesheAtlasSprites[i] = m_CompoundIconMeshes[i].GetComponent<AtlasSprite>();
			}
			
			SetCameraForTag (m_CameraTag);
    }

	public void SetCameraForTag(string camerTag)
	{
		m_CameraTag = camerTag;
			// An empty tag, or no object with that tag, falls back to the first entry of
			// Camera.allCameras; a tagged object with no Camera leaves m_Camera null.
			GameObject cameraObject = !string.IsNullOrEmpty (m_CameraTag) ? GameObject.FindGameObjectWithTag (m_CameraTag) : null;
			if (cameraObject == null) {
					m_Camera = Camera.allCameras [0];
			} else {
				m_Camera = cameraObject.GetComponent<Camera> ();
			}
	}

	// Use this for initialization
	void Start ()
	{
	
	}
	
	public void SetType (WeaponModWindow.WeaponSet set, WeaponModWindow.ModCategory category)
	{
			m_WeaponSet = set;
			m_ParentModWindowCategory = category;
			UpdateIcons ();
	}
	
	public void UpdateIcons()
	{
			//default the main icon to off
			m_IconMesh.enabled = false;
			//now do positive checks
			WeaponButton.WeaponType weaponType;
			// GetDragableType also disables compound icon meshes as it loops, and the loop below
			// re-enables the ones it needs.
			if (GetDragableType (out weaponType)) {		
					m_IconMesh.enabled =true;
					m_IconMeshAtlasSprite.ApplyMesh(Atlas_WeaponIcons.GetSpriteNameString (WeaponButton.GetSpriteNameEnumForType (weaponType)));
			}
		
			//handle any compounding
		

		
			for (int i = 0; i < m_CompoundIconMeshes.Length; i++) {
				//default to off
				m_CompoundIconMeshes[i].enabled =false;
				//only do compounding for enhancer types
				if(m_ParentModWindowCategory == WeaponModWindow.ModCategory.Enhancer)
				{
					int quantity=0;
					// Compound mesh i shows the i-th equipped enhancer found by
					// GetCompoundDetails, so icons fill in enhancer order and the rest stay off.
					if(GetCompoundDetails(i,out weaponType,out quantity) && quantity > 0)
					{
						m_CompoundIconMeshes[i].enabled =true;
						m_CompoundIconMesheAtlasSprites[i].ApplyMesh(Atlas_WeaponIcons.GetSpriteNameString (WeaponButton.GetSpriteNameEnumForType (weaponType)));
					}
				
				}
		}
	}



			
		/// <summary>
		/// Returns the index-th equipped non-binder enhancer in the set, counted in WeaponType
		/// order, but only while at least one binder type has a nonzero count; the | operator
		/// evaluates all four binder reads. For example, with a binder equipped and two enhancers A
		/// (×2) then B (×1) in enum order, index 0 gives A with quantity 2, index 1 gives B, and
		/// index 2 returns false with LastEnum and 0.
		/// </summary>
		public bool GetCompoundDetails(int index, out WeaponButton.WeaponType type, out int quantity)
		{
			type = WeaponButton.WeaponType.LastEnum;
			quantity = 0;
			//only worry if we have a double+ equipped
			if (LevelManager.mPlayerInfo.m_WeaponModifiers [(int)m_WeaponSet, (int)WeaponButton.WeaponType.Enhancer_Compound_Double]>0
			    | LevelManager.mPlayerInfo.m_WeaponModifiers [(int)m_WeaponSet, (int)WeaponButton.WeaponType.Enhancer_Compound_Tri]>0
			    | LevelManager.mPlayerInfo.m_WeaponModifiers [(int)m_WeaponSet, (int)WeaponButton.WeaponType.Enhancer_Compound_Quad]>0
			    | LevelManager.mPlayerInfo.m_WeaponModifiers [(int)m_WeaponSet, (int)WeaponButton.WeaponType.Enhancer_Compound_Quint]>0)
			{				
				//1st loop through, find out how many enhancers are equipped
				int enhancerCounter=0;
				// Scans the full second dimension of the array; types missing from
				// GetCategoryForType's switch default to Enhancer and are counted here too.
				for (int i=0;i<LevelManager.mPlayerInfo.m_WeaponModifiers.GetLength(1);i++)
				{
					//only update enhancer types, and dont count down the binder types
					if(IsTypeBinder((WeaponButton.WeaponType)i)==false && LevelManager.mPlayerInfo.m_WeaponModifiers [(int)m_WeaponSet, i]>0 &&  GetCategoryForType((WeaponButton.WeaponType)i) == WeaponModWindow.ModCategory.Enhancer)
					{
						if(enhancerCounter==index)
						{
							type = (WeaponButton.WeaponType)i;
							quantity = LevelManager.mPlayerInfo.m_WeaponModifiers [(int)m_WeaponSet, i];
							return true;
						}
						
						enhancerCounter++;
					}
				}
			}
		
			return false;
			
		}

	public void SetCount()
	{
			//set count display
			//update count text
			int count=0;		

			WeaponButton.WeaponType weaponType;
			if(GetDragableType(out weaponType))
			{
				count = GetEquippedCount (m_WeaponSet, weaponType);
				int maxQuantity = UniversalProjectile.GetMaxQuantity (weaponType);
				// A max of -1 means no cap, so the count alone is shown with group separators
				// (1234 as "1,234" in an English culture); otherwise the text reads like "3 / 5".
				if (maxQuantity == -1) {
						//-1 means infinite
						m_CountText.text = count.ToString ("N0");
				} else {
						m_CountText.text = count + " / " + maxQuantity;
				}
							
			}else{
				m_CountText.text = string.Empty;
			}
	}

	/// <summary>
	/// The four Compound types are the binders, which GetCompoundDetails skips when counting
	/// stacked enhancers.
	/// </summary>
	public static bool IsTypeBinder (WeaponButton.WeaponType type)
	{
			return type == WeaponButton.WeaponType.Enhancer_Compound_Double | type == WeaponButton.WeaponType.Enhancer_Compound_Tri | type == WeaponButton.WeaponType.Enhancer_Compound_Quad | type == WeaponButton.WeaponType.Enhancer_Compound_Quint;
	}

	public static WeaponModWindow.ModCategory GetCategoryForType(WeaponButton.WeaponType type)
	{
			//catch useables
			if(type.ToString().StartsWith("Useable_"))
			{
				// Length is returned as a category that no window matches; the prefix test reads
				// the enum name, so it depends on the Useable_ naming.
				return WeaponModWindow.ModCategory.Length;//means dont match any mod window
			}
			switch (type) {
					case WeaponButton.WeaponType.Warhead_Cannon_Standard:
					case WeaponButton.WeaponType.Warhead_Cannon_WaveBlade:
					case WeaponButton.WeaponType.Warhead_Cannon_Laser:
					case WeaponButton.WeaponType.Warhead_Cannon_Photon:
							return WeaponModWindow.ModCategory.Cannon;
					case WeaponButton.WeaponType.Enhancer_Cannon_Scale:
					case WeaponButton.WeaponType.Enhancer_Cannon_Speed:
					case WeaponButton.WeaponType.Enhancer_Cannon_Homing:
					case WeaponButton.WeaponType.Enhancer_Cannon_Wave: 
					case WeaponButton.WeaponType.Enhancer_Cannon_Damage: 
					case WeaponButton.WeaponType.Enhancer_Cannon_Burst:

					case WeaponButton.WeaponType.Enhancer_Missile_Speed: 
					case WeaponButton.WeaponType.Enhancer_Missile_Homing: 
					case WeaponButton.WeaponType.Enhancer_Missile_Damage: 
					case WeaponButton.WeaponType.Enhancer_Missile_Burst: 
					
					case WeaponButton.WeaponType.Enhancer_Laser_Damage:
					case WeaponButton.WeaponType.Enhancer_Laser_Duration:
					case WeaponButton.WeaponType.Enhancer_Laser_Spread:
					
					case WeaponButton.WeaponType.Enhancer_WaveBlade_Scale:
					case WeaponButton.WeaponType.Enhancer_WaveBlade_Speed:
					case WeaponButton.WeaponType.Enhancer_WaveBlade_Homing:
					case WeaponButton.WeaponType.Enhancer_WaveBlade_Damage:
					
					case WeaponButton.WeaponType.Enhancer_PhotonCannon_Speed:
					case WeaponButton.WeaponType.Enhancer_PhotonCannon_Homing:
					case WeaponButton.WeaponType.Enhancer_PhotonCannon_Damage:
					
					case WeaponButton.WeaponType.Enhancer_PlasmaMissile_Speed:
					case WeaponButton.WeaponType.Enhancer_PlasmaMissile_Homing:
					case WeaponButton.WeaponType.Enhancer_PlasmaMissile_Damage:
					
					case WeaponButton.WeaponType.Enhancer_Regeneration:
					case WeaponButton.WeaponType.Enhancer_Gravity:
				
					case WeaponButton.WeaponType.Enhancer_Compound_Double:
					case WeaponButton.WeaponType.Enhancer_Compound_Tri:
					case WeaponButton.WeaponType.Enhancer_Compound_Quad:
					case WeaponButton.WeaponType.Enhancer_Compound_Quint:
						case WeaponButton.WeaponType.Enhancer_Gunner_Speed:
						case WeaponButton.WeaponType.Enhancer_Gunner_Damage:
						case WeaponButton.WeaponType.Enhancer_Gunner_Tracking:
						case WeaponButton.WeaponType.Enhancer_Gunner_Photons:
						return WeaponModWindow.ModCategory.Enhancer;

						
					case WeaponButton.WeaponType.Warhead_Missile_Standard: 
					case WeaponButton.WeaponType.Warhead_Missile_Plasma:
							return WeaponModWindow.ModCategory.Missile;
		
					case WeaponButton.WeaponType.Booster_Damage: 
					case WeaponButton.WeaponType.Booster_Resistance: 
					case WeaponButton.WeaponType.Booster_Shield: 
					case WeaponButton.WeaponType.Booster_Turret:						
					case WeaponButton.WeaponType.Booster_Aptitude: 
					case WeaponButton.WeaponType.Booster_Fortune:				
						return WeaponModWindow.ModCategory.Booster;
					
					case WeaponButton.WeaponType.Special_GoldShield:						
						return WeaponModWindow.ModCategory.Special;							
		}
		// Any type not listed above falls into Enhancer.
		return WeaponModWindow.ModCategory.Enhancer;
	
	}


	public static int GetEquippedCount(WeaponModWindow.WeaponSet set, WeaponButton.WeaponType type)
	{
			return LevelManager.mPlayerInfo.m_WeaponModifiers [(int)set, (int)type];
	}

	public bool IncrementCount(int amountToAdd, WeaponModWindow.WeaponSet set, WeaponButton.WeaponType type)
	{

			int maxQuantity = UniversalProjectile.GetMaxQuantity (type);
			int equippedCount = LevelManager.mPlayerInfo.m_WeaponModifiers [(int)set, (int)type];
			// A change is allowed for an uncapped type, while the count is below its cap, or for
			// any removal. With max 5 and 5 equipped, +1 returns false and changes nothing, but -1
			// is accepted and shows "4 / 5".
			if (maxQuantity == -1 || equippedCount < maxQuantity || amountToAdd < 0) {
					//its either infinite type (-1) or we are adding
					equippedCount += amountToAdd;
					if (maxQuantity == -1) {
							m_CountText.text = equippedCount.ToString ("N0");
					} else {
							m_CountText.text = equippedCount + " / " + maxQuantity;
					}
							
					LevelManager.mPlayerInfo.m_WeaponModifiers [(int)set, (int)type] += amountToAdd;
	
					// Icons are refreshed because the chosen dragable type can change when a count
					// crosses zero.
					UpdateIcons ();
					return true;
			}
	
			return false;
	}
	
	
	/// <summary>
	/// Yields LastEnum and false when nothing matches. The binder check runs only if the slot has
	/// at least one compound icon mesh, and each pass of that loop disables the compound mesh it
	/// visits, so callers that want those icons shown must call UpdateIcons afterwards.
	/// </summary>
	public bool GetDragableType (out WeaponButton.WeaponType type)
	{
			type = WeaponButton.WeaponType.LastEnum;

			for (int i = 0; i < m_CompoundIconMeshes.Length; i++) {
				m_CompoundIconMeshes[i].enabled = false;
				if (m_ParentModWindowCategory == WeaponModWindow.ModCategory.Enhancer) {
					type = WeaponModWindow.GetEquippedBinderType(m_WeaponSet);
					if (type != WeaponButton.WeaponType.LastEnum) {
							return true;
					}
				}

			}
			//if wasnt a compound type, fall back to ones we have equipped
			for (int i = 0; i < (int)WeaponButton.WeaponType.LENGTH; i++) {
					// The fallback takes the lowest-numbered type with a nonzero count whose
					// category equals this slot's.
					if (LevelManager.mPlayerInfo.m_WeaponModifiers [(int)m_WeaponSet, i] > 0 && m_ParentModWindowCategory == GetCategoryForType ((WeaponButton.WeaponType)i)) {
							type = (WeaponButton.WeaponType)i;
							return true;
					}
			}

			return false;
	}

	// Update is called once per frame
	void Update ()
	{
	
			if (Input.GetMouseButtonDown (0) && IsMouseInBounds()) {
										
					WeaponButton.WeaponType type;
					if (GetDragableType (out type)) {
							// The drag goes to the window stored at [set, category] in the static
							// WeaponModWindow.mWeaponModWindows table.
							WeaponModWindow.mWeaponModWindows [(int)m_WeaponSet, (int)m_ParentModWindowCategory].StartDrag (type);
					}
										
			}
	}
	
	public void ToggleRenderers (bool Show)
	{
			UpdateIcons ();
			// Show overrides the main icon state that UpdateIcons chose; compound icons keep their
			// state when showing and are forced off when hiding.
			m_IconMesh.enabled = Show;
			m_CountText.GetComponent<Renderer>().enabled = Show;
			if (!Show) {
					for (int i = 0; i < m_CompoundIconMeshes.Length; i++) {
							m_CompoundIconMeshes [i].enabled = false;
					}
			}
	}
	
	public bool IsMouseInBounds ()
	{
		
			Ray mouseRay = m_Camera.ScreenPointToRay (Input.mousePosition);
			Bounds bounds = m_IconMesh.bounds;
	

		
			// Tests the ray against the icon renderer's world-space axis-aligned bounds, so any
			// hit along the ray counts, whatever lies in front of the icon.
			return bounds.IntersectRay (mouseRay);	
	}
}
