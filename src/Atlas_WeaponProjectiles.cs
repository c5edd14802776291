/// <summary>
/// Sprite names of the weapon projectiles atlas; UniversalProjectile turns them into text to look
/// up the Sprite entry of the atlas data file.
/// </summary>
public static class Atlas_WeaponProjectiles
{
	public enum SpriteNames
	{
		Laser_Photon_Blue,
		Plasma_Blue,
		WeaponParticles_Fire,
		WeaponParticles_GunnerCannon,
		WeaponParticles_Ice,
		WeaponParticles_MissileStandard,
		WeaponParticles_Shock,
		WeaponParticles_Steel,
		WeaponParticles_UniversalProjectile_Fire,
		WeaponParticles_UniversalProjectile_WaveBlade
	}
}
