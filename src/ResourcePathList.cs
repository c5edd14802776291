/*
 * Maps each ResourceIndex value to a path string held in m_Resources and loads the asset at that
 * path through Unity's Resources.Load. Awake stores the component in the static mSelf, and the
 * static GetObject, GetMaterial and GetTexture2D all go through mSelf.GetPathForIndex, so they
 * work only after Awake has run. GetPathForIndex turns a stored entry into the form Resources.Load
 * takes: no extension and forward slashes. The enum value is used directly as the array position,
 * so m_Resources must list its paths in the same order as the enum.
 */
using static SharedCode;
using System;
using UnityEngine;

public class ResourcePathList : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; the static loaders dereference it, so calling them before any instance has
    /// woken throws NullReferenceException.
    /// </summary>
    public static ResourcePathList mSelf;
    /// <summary>
    /// Public, so Unity serializes it and it is filled in the Inspector; entry n is the path for
    /// enum value n, so it needs at least 98 entries, or an index past its end throws
    /// IndexOutOfRangeException.
    /// </summary>
    public string[] m_Resources;

    /// <summary>
    /// Values run from 0 to 97 with no gaps, and each is cast to int and used as a position in
    /// m_Resources, so adding or reordering members needs the same change to the array.
    /// </summary>
    public enum ResourceIndex {
Additive_Masses_Mission2_SpiralUniverse_mat        =0,
Additive_Masses_Mission32_LargeWhiteStar_mat        =1,
Additive_Nebulae_Mission10_GradientYellowAndGreenNebula_mat        =2,
Additive_Nebulae_Mission12_GlossyYellowAndGreenGradientNebula_mat        =3,
Additive_Nebulae_Mission13_GlossyOrangeAndRedGradient_mat        =4,
Additive_Nebulae_Mission14_OrangeAndRedGradient_mat        =5,
Additive_Nebulae_Mission15_OrangeAndGreenGradientNebula_mat        =6,
Additive_Nebulae_Mission18_YellowNebula_mat        =7,
Additive_Nebulae_Mission19_YellowOrangeGradientNebula_mat        =8,
Additive_Nebulae_Mission21_OrangeNebulaGradient_mat        =9,
Additive_Nebulae_Mission23_YellowOrangeGradient_mat        =10,
Additive_Nebulae_Mission24_BlueAndPurpleNebula_mat        =11,
Additive_Nebulae_Mission25_PurpleAndWhiteNebulaGradient_mat        =12,
Additive_Nebulae_Mission26_GlossyBlueNebula_mat        =13,
Additive_Nebulae_Mission27_VerticalPurpleNebula_mat        =14,
Additive_Nebulae_Mission28_FluffyPurpleNebula_mat        =15,
Additive_Nebulae_Mission29_FluffyPurpleNebula_mat        =16,
Additive_Nebulae_Mission2_LightAndDarkBlueNebula_mat        =17,
Additive_Nebulae_Mission31_StringyNebula_mat        =18,
Additive_Nebulae_Mission34_LightBlueNebula_mat        =19,
Additive_Nebulae_Mission35_LightBlueNebula_mat        =20,
Additive_Nebulae_Mission36_YellowNebula_mat        =21,
Additive_Nebulae_Mission37_YellowNebula_mat        =22,
Additive_Nebulae_Mission38_BlueNebula_mat        =23,
Additive_Nebulae_Mission39_WhiteAndBlueNebula_mat        =24,
Additive_Nebulae_Mission40_YellowNebula_mat        =25,
Additive_Nebulae_Mission41_YellowNebula_mat        =26,
Additive_Nebulae_Mission42_YellowNebula_mat        =27,
Additive_Nebulae_Mission43_YellowNebula_mat        =28,
Additive_Nebulae_Mission46_GrayAndTealNebula_mat        =29,
Additive_Nebulae_Mission48_YellowAndRedNebula_mat        =30,
Additive_Nebulae_Mission7_GradientYellowAndOrangeNebula_mat        =31,
Additive_Nebulae_Mission8_GradientYellowAndOrangeNebula_mat        =32,
Additive_Nebulae_Mission9_GradientYellowAndRedNebula_mat        =33,
Additive_Stars_BaseStarsThinnedx1_mat        =34,
Additive_Stars_BaseStarsThinnedx2_mat        =35,
Additive_Stars_BaseStarsThinnedx3_mat        =36,
Additive_Stars_BaseStarsThinnedx4_mat        =37,
Opaque_BaseStars_mat        =38,
Opaque_Mission13_OrangeStars_mat        =39,
Opaque_Mission14_OrangeStars_mat        =40,
Opaque_Mission15_WhiteStars_mat        =41,
Opaque_Mission16_BrightGreenStarfield_mat        =42,
Opaque_Mission17_GreenStars_mat        =43,
Opaque_Mission18_ThickStars_mat        =44,
Opaque_Mission19_ThickStarsDistant_mat        =45,
Opaque_Mission20_ThinStars_mat        =46,
Opaque_Mission21_ThinStars_mat        =47,
Opaque_Mission23_ThinStars_mat        =48,
Opaque_Mission24_Bluestars_mat        =49,
Opaque_Mission25_BluePurpleStarsGradient_mat        =50,
Opaque_Mission26_ThinStars_mat        =51,
Opaque_Mission27_BrightStars_mat        =52,
Opaque_Mission28_BrightPurpleStars_mat        =53,
Opaque_Mission29_PurpleStars_mat        =54,
Opaque_Mission30_DarkBlueIndoor_mat        =55,
Opaque_Mission31_FusciaGalaxy_mat        =56,
Opaque_Mission32_PartialFusciaGalaxy_mat        =57,
Opaque_Mission34_ThinStars_mat        =58,
Opaque_Mission35_ThinStars_mat        =59,
Opaque_Mission36_ThinStars_mat        =60,
Opaque_Mission37_ThinStars_mat        =61,
Opaque_Mission38_Stars_mat        =62,
Opaque_Mission39_Stars_mat        =63,
Opaque_Mission3_BlueStarfield_mat        =64,
Opaque_Mission40_stars_mat        =65,
Opaque_Mission41_Stars_mat        =66,
Opaque_Mission42_Stars_mat        =67,
Opaque_Mission43_Stars_mat        =68,
Opaque_Mission44_Stars_mat        =69,
Opaque_Mission45_Stars_mat        =70,
Opaque_Mission46_Stars_mat        =71,
Opaque_Mission47_Stars_mat        =72,
Opaque_Mission48_Stars_mat        =73,
Opaque_Mission4_BlueAndGreenStarField_mat        =74,
Opaque_Mission5_BrightYellowStarfield_mat        =75,
Opaque_Mission6_StarsAndPlanet_mat        =76,
Opaque_Mission7_YellowStars_mat        =77,
/// <summary>
/// Members 78 to 83 end in _prefab; if their entries point at assets that are not materials,
/// GetMaterial or GetTexture2D yields null through the 'as' cast, and GetObject is the loader that
/// returns them.
/// </summary>
Planet_Managers_PF_BrightFushiaSunManager_prefab =78,
Planet_Managers_PF_DarkSunManager_prefab        =79,
Planet_Managers_PF_EarthManager_prefab        =80,
Planet_Managers_PF_LargeBrightSunManager_prefab =81,
Planet_Managers_PF_PaleIcePlanetManager_prefab =82,
Planet_Managers_PF_PurpleIcePlanetManager_prefab =83,
Transparent_Masses_Mission11_LargeYellowStar_mat        =84,
Transparent_Masses_Mission20_LargeYellowStar_mat        =85,
Transparent_Masses_Mission40_YellowStar_mat        =86,
Transparent_Stars_Mission15_AsteroidField_mat        =87,
Transparent_Stars_Mission17_SpiralNebula_mat        =88,
Transparent_Stars_Mission21_AsteroidField_mat        =89,
Transparent_Stars_Mission35_AsteroidField_mat        =90,
Transparent_Stars_Mission39_AsteroidField_mat        =91,
Transparent_Stars_Mission3_Asteroidfield_mat        =92,
Transparent_Stars_Mission45_AsteroidField_mat        =93,
Transparent_Stars_Mission46_AsteroidField_mat        =94,
Transparent_Stars_Mission47_AsteroidField_mat        =95,
Transparent_Stars_Mission9_AsteroidField_mat        =96,
Transparent_Stars_ScatteredAsteroids_mat        =97,
    }
        
    /// <summary>
    /// Each Awake overwrites mSelf, so with several instances the one that woke last serves every
    /// static call.
    /// </summary>
    void Awake()
    {
        mSelf = this;
    }

    /// <summary>
    /// Returns the asset untyped; Resources.Load gives null when nothing exists at the path.
    /// </summary>
    public static UnityEngine.Object GetObject(ResourceIndex index)
    {
        return Resources.Load(mSelf.GetPathForIndex(index));
    }

    public static Material GetMaterial(ResourceIndex index)
    {
        // The 'as' cast gives null instead of throwing when the loaded asset is not a Material, so
        // null here means either a missing asset or a wrong type.
        return Resources.Load(mSelf.GetPathForIndex(index)) as Material;
    }

    public static Texture2D GetTexture2D(ResourceIndex index)
    {
        // Same pattern as GetMaterial: null for a missing asset or for one that is not a
        // Texture2D.
        return Resources.Load(mSelf.GetPathForIndex(index)) as Texture2D;
    }

    public string GetPathForIndex(ResourceIndex index)
    {
        string path = m_Resources[(int)index];
        // Cuts at the last '.', so dots earlier in the path survive; an entry with no '.' makes
        // LastIndexOf return -1 and Substring throw ArgumentOutOfRangeException. Example:
        // 'Materials\Opaque\Base.Stars.mat' becomes 'Materials\Opaque\Base.Stars'.
        path = path.Substring(0, path.LastIndexOf("."));    //Remove the file type extension
        // Continuing the example, the result is 'Materials/Opaque/Base.Stars', the separator form
        // Resources.Load takes.
        path = path.Replace("\\", "/");     //Change the backslashes to forward slashes.
        return path;
	}
}
