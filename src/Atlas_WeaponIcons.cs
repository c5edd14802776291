/// <summary>
/// Sprite names of the weapon icons atlas; each name is the Name of a Sprite entry in the atlas
/// data file that AtlasSprite.ApplyMesh looks up. A weapon type's icon is WeaponIcon_ and its
/// WeaponButton.WeaponType name, single-use items without their Useable_ part.
/// </summary>
public static class Atlas_WeaponIcons
{
	/// <summary>
	/// Each member name is the exact sprite name GetSpriteNameString hands on. Renaming a member
	/// changes the sprite looked up, so spelling and case must match the atlas data.
	/// </summary>
	public enum SpriteNames
	{
		/// <summary>
		/// This is the one entry outside the WeaponIcon_ pattern.
		/// </summary>
		PauseButton_Full,
		WeaponIcon_EnhancerPickup,
		WeaponIcon_Booster_Aptitude,
		WeaponIcon_Booster_Damage,
		WeaponIcon_Booster_Fortune,
		WeaponIcon_Booster_Resistance,
		WeaponIcon_Booster_Shield,
		WeaponIcon_Booster_Turret,
		WeaponIcon_DamageBoostChip,
		WeaponIcon_Enhancer_Cannon_Burst,
		WeaponIcon_Enhancer_Cannon_Damage,
		WeaponIcon_Enhancer_Cannon_Homing,
		WeaponIcon_Enhancer_Cannon_Scale,
		WeaponIcon_Enhancer_Cannon_Speed,
		WeaponIcon_Enhancer_Cannon_Wave,
		WeaponIcon_Enhancer_Compound_Double,
		WeaponIcon_Enhancer_Compound_Quad,
		WeaponIcon_Enhancer_Compound_Quint,
		WeaponIcon_Enhancer_Compound_Tri,
		WeaponIcon_Enhancer_Gravity,
		WeaponIcon_Enhancer_Gunner_Damage,
		WeaponIcon_Enhancer_Gunner_Photons,
		WeaponIcon_Enhancer_Gunner_Speed,
		WeaponIcon_Enhancer_Gunner_Tracking,
		WeaponIcon_Enhancer_Laser_Damage,
		WeaponIcon_Enhancer_Laser_Duration,
		WeaponIcon_Enhancer_Laser_Spread,
		WeaponIcon_Enhancer_Missile_Burst,
		WeaponIcon_Enhancer_Missile_Damage,
		WeaponIcon_Enhancer_Missile_Homing,
		WeaponIcon_Enhancer_Missile_Speed,
		WeaponIcon_Enhancer_PhotonCannon_Damage,
		WeaponIcon_Enhancer_PhotonCannon_Homing,
		WeaponIcon_Enhancer_PhotonCannon_Speed,
		WeaponIcon_Enhancer_PlasmaMissile_Damage,
		WeaponIcon_Enhancer_PlasmaMissile_Homing,
		WeaponIcon_Enhancer_PlasmaMissile_Speed,
		WeaponIcon_Enhancer_Regeneration,
		WeaponIcon_Enhancer_WaveBlade_Damage,
		WeaponIcon_Enhancer_WaveBlade_Homing,
		WeaponIcon_Enhancer_WaveBlade_Scale,
		WeaponIcon_Enhancer_WaveBlade_Speed,
		WeaponIcon_ExperienceBooster,
		WeaponIcon_FortuneChip,
		WeaponIcon_GravitationalPull,
		WeaponIcon_Health,
		WeaponIcon_HealthRegen,
		WeaponIcon_ResistanceChip,
		WeaponIcon_ShieldBoostChip,
		WeaponIcon_Special_GoldShield,
		WeaponIcon_TurretBoost,
		WeaponIcon_ArmorShield,
		WeaponIcon_ForceBlast,
		WeaponIcon_InvincibilityShield,
		WeaponIcon_Nuke,
		WeaponIcon_ReflectionShield,
		WeaponIcon_SpiralBlast,
		WeaponIcon_Turret,
		WeaponIcon_Warhead_Cannon_Laser,
		WeaponIcon_Warhead_Cannon_Photon,
		WeaponIcon_Warhead_Cannon_Standard,
		WeaponIcon_Warhead_Cannon_WaveBlade,
		WeaponIcon_Warhead_Missile_Plasma,
		WeaponIcon_Warhead_Missile_Standard
	}

	public static string GetSpriteNameString(SpriteNames spriteName)
	{
		// Enum.ToString gives the member name. A number cast to the enum that no member has gives
		// its digits, which name no sprite.
		return spriteName.ToString();
	}
}
