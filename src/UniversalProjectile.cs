/*
 * Configures a fired projectile from the player's owned weapon mods. Awake caches components, base
 * scales and a shared table of sprite names. SetAttributesForMods then reads the mod counts for
 * the current weapon set, picks a warhead and computes damage, and calls ApplyWarhead to swap the
 * sprite mesh and set the spawn scale. A second pass in the same method sets the detonation effect
 * and homing. When the sprite spawns, a handler resets the scale and hides the trail briefly, and
 * Update emits particles each frame and grows wave-blade shots for a short window. Static helpers
 * give damage per warhead, damage per enhancer, and per-type stack limits.
 */
using System;
using UnityEngine;
using static SharedCode;

[RequireComponent(typeof(Projectile))]
public class UniversalProjectile : MonoBehaviour
{
    /// <summary>
    /// Set per prefab: Gunner returns early from SetAttributesForMods, Missile scans missile mods,
    /// and any other value falls to the cannon branch.
    /// </summary>
    public enum ProjectileType
    {
        Cannon,
        Missile,
        Gunner
    }

    /// <summary>
    /// Values are cast to int to index mSpriteNames, so they must stay numbered from zero without
    /// gaps; GetMaterialNameForIndex maps each one to an atlas sprite.
    /// </summary>
    public enum MaterialIndex
    {
        Fire,
        Ice,
        Shock,
        Plasma,
        GunnerCannon,
        GunnerPhoton,
        Steel,
        Missile_Standard,
        WaveBlade,
        Missile_Plasma,
        PhotonCannon
    }

    public ProjectileType m_ProjectileType;

    /// <summary>
    /// Added to the sprite position where trail and exhaust particles are spawned each frame,
    /// placing them one unit along z.
    /// </summary>
    Vector3 m_ParticleEmitterOffset = new Vector3(0f, 0f, 1f);
    /// <summary>
    /// LastEnum stands for no warhead; SetAttributesForMods resets it, and ApplyWarhead and the
    /// second configuration pass both switch on it.
    /// </summary>
    WeaponButton.WeaponType m_WarheadType = WeaponButton.WeaponType.LastEnum;

    /// <summary>
    /// Emitters spawned once per frame in Update while not detonating; ApplyWarhead overwrites both
    /// for missile warheads.
    /// </summary>
    public ParticleSpawnManager.Emitters m_TrailEmitter;
    public ParticleSpawnManager.Emitters m_ExhaustEmitter;

    [HideInInspector]
    public Projectile m_Projectile;

    public GameObject m_WarHead;
    AtlasSprite m_AtlasSprite;
    Renderer m_WarHeadRenderer;

    SphereCollider m_HomingCollider;
    public GameObject m_ProjectileCollider;
    /// <summary>
    /// Transform of m_ProjectileCollider; this, not the warhead object, is what gets scaled at
    /// spawn and during growth.
    /// </summary>
    Transform m_ProjectileTansform;
    /// <summary>
    /// Its enabled state, sphere trigger scale and turn speed are all set during configuration.
    /// </summary>
    public HomingProjectile m_HomingProjectile;

    /// <summary>
    /// Shared by every instance and filled only by the first Awake, holding the atlas sprite name
    /// for each MaterialIndex at its numeric value.
    /// </summary>
    static string[] mSpriteNames = null;

    /// <summary>
    /// Child sprite base found in Awake; supplies the detonation flag, the position used for
    /// particles and the detonation emitter set during configuration.
    /// </summary>
    private SpriteBase m_SpriteBase;

    /// <summary>
    /// Selects the missile or cannon branch in ApplyWarhead and in the second pass of
    /// SetAttributesForMods, independently of m_ProjectileType.
    /// </summary>
    public bool m_IsMissile = false;
    /// <summary>
    /// Captured in Awake from the collider's local scale and used as the base each cannon warhead
    /// scales from.
    /// </summary>
    private Vector3 m_DefaultWarheadScale;
    private Vector3 m_WarHeadScale;
    /// <summary>
    /// Scale the projectile snaps to on spawn: m_WarHeadScale enlarged by 10% per extra scale
    /// modifier in ApplyWarhead.
    /// </summary>
    private Vector3 m_WarHeadSpawnScale;
    private Vector3 m_HomingColliderScale;
    /// <summary>
    /// Growth per second as a multiple of the spawn scale; zero turns off both growth and the scale
    /// reset on spawn.
    /// </summary>
    private float m_ScaleGrowRate = 0;
    private float m_ScaleGrowDuration = 0;
    /// <summary>
    /// Time of the last spawn while growth is pending; Update sets it back to zero once
    /// m_ScaleGrowDuration has passed, which ends growth.
    /// </summary>
    private float m_SpawnTime = 0;

    private TrailRenderer m_TrailRenderer;
    /// <summary>
    /// Trail length from the inspector, restored by EnableTrail after the spawn handler zeroes it.
    /// </summary>
    private float m_TrailTime = 0;

    /// <summary>
    /// Set true in SetAttributesForMods by each cannon warhead case.
    /// </summary>
    public static bool mPlayerArmed = false;


    /// <summary>
    /// Caches components from the inspector-assigned warhead, collider and homing objects and the
    /// child sprite base; all of them are dereferenced here, so they must be assigned.
    /// </summary>
    void Awake()
    {
        m_WarHeadRenderer = m_WarHead.GetComponent<Renderer>();
        m_AtlasSprite = m_WarHead.GetComponent<AtlasSprite>();
        // Only the first instance builds the table; later instances reuse it because the array is
        // static.
        if (mSpriteNames == null)
        {
            mSpriteNames = new string[Enum.GetValues(typeof(MaterialIndex)).Length];
            foreach (MaterialIndex i in Enum.GetValues(typeof(MaterialIndex)))
            {
                // ToString on the enum value yields the member name, which ApplyMesh later
                // receives as the sprite name.
                mSpriteNames[(int)i] = GetMaterialNameForIndex(i).ToString();
            }
        }

        m_Projectile = GetComponent<Projectile>();
        m_ProjectileTansform = m_ProjectileCollider.transform;

        // The default scale comes from the collider transform, so all later scale changes on it
        // are relative to this captured value.
        m_DefaultWarheadScale = m_ProjectileTansform.localScale;
        m_WarHeadScale = m_DefaultWarheadScale;

        m_TrailRenderer = GetComponent<TrailRenderer>();
        if (m_TrailRenderer != null)
        {
            // Remember the configured trail time so it can be restored after being zeroed at each
            // spawn.
            m_TrailTime = m_TrailRenderer.time;
        }
        m_HomingCollider = m_HomingProjectile.GetComponent<SphereCollider>();
        // Base size of the homing sphere; homing enhancers enlarge it by 10% per level above one.
        m_HomingColliderScale = m_HomingCollider.transform.localScale;

        m_SpriteBase = GetComponentInChildren<SpriteBase>();

        // Subscribing here means every spawn of the sprite resets the scale, growth timer and
        // trail.
        m_SpriteBase.OnSpriteSpawn += new SpriteBase.OnSpriteSpawn_EventHandler(m_SpriteBase_OnSpriteSpawn);
    }

    /// <summary>
    /// Runs on each sprite spawn: restarts growth from the spawn scale when growth is enabled,
    /// stamps the spawn time, and hides the trail briefly.
    /// </summary>
    void m_SpriteBase_OnSpriteSpawn(SpriteBase sender)
    {
        if (m_ScaleGrowRate > 0)
        {
            // Resetting to the spawn scale undoes the growth from the previous flight before
            // Update grows it again.
            m_ProjectileTansform.localScale = m_WarHeadSpawnScale;
        }
        m_SpawnTime = Time.time;

        if (m_TrailRenderer != null)
        {
            // A zero trail time clears the trail so no streak is drawn from the previous position;
            // Invoke finds EnableTrail by name, so renaming that method would stop the trail from
            // being restored.
            m_TrailRenderer.time = 0;
            Invoke("EnableTrail", 0.1f); //delayed to remove artifact with movement
        }
    }

    void EnableTrail()
    {
        if (m_TrailRenderer != null)
        {
            m_TrailRenderer.time = m_TrailTime;
        }
    }

    /// <summary>
    /// Each frame until detonation, emits one trail and one exhaust particle at the offset sprite
    /// position and grows the scale while the growth window is open.
    /// </summary>
    void Update()
    {
        if (!m_SpriteBase.m_Detonating)
        {
            ParticleSpawnManager.SpawnEmitter(m_TrailEmitter, 1, m_SpriteBase.m_Transform.position + m_ParticleEmitterOffset);
            ParticleSpawnManager.SpawnEmitter(m_ExhaustEmitter, 1, m_SpriteBase.m_Transform.position + m_ParticleEmitterOffset);

            if (m_SpawnTime > 0 && m_ScaleGrowRate > 0)
            {
                // Example for a wave blade with no speed mods: rate 5 over 0.5 s adds about 2.5
                // times the spawn scale, ending near 3.5 times it; frame timing makes the total
                // approximate.
                if (m_SpawnTime + m_ScaleGrowDuration > Time.time)
                {
                    m_ProjectileTansform.localScale += m_WarHeadSpawnScale * m_ScaleGrowRate * Time.deltaTime;
                }
                else
                {
                    // Clearing the spawn time stops growth until the next spawn sets it again.
                    m_SpawnTime = 0;
                }
            }
        }
    }

    /// <summary>
    /// Base damage per warhead type before mod scaling; any type not listed, including
    /// non-warheads, gets 10.
    /// </summary>
    public static int GetDamageForWardhead(WeaponButton.WeaponType type)
    {
        switch (type)
        {
            case WeaponButton.WeaponType.Warhead_Cannon_Standard:
                return 10;
            case WeaponButton.WeaponType.Warhead_Cannon_WaveBlade:
                return 20;
            case WeaponButton.WeaponType.Warhead_Cannon_Laser:
                return 30;
            case WeaponButton.WeaponType.Warhead_Cannon_Photon:
                return 60;
            case WeaponButton.WeaponType.Warhead_Missile_Standard:
                return 20;
            case WeaponButton.WeaponType.Warhead_Missile_Plasma:
                return 50;
        }
        return 10;
    }

    /// <summary>
    /// Damage added per owned level of each damage enhancer; any other type returns 0, so
    /// multiplying another type's count by it adds nothing.
    /// </summary>
    public static int GetDamageForDamageEnhancer(WeaponButton.WeaponType type)
    {
        switch (type)
        {
            case WeaponButton.WeaponType.Enhancer_Cannon_Damage:
                return 4;
            case WeaponButton.WeaponType.Enhancer_WaveBlade_Damage:
                return 6;
            case WeaponButton.WeaponType.Enhancer_Laser_Damage:
                return 5;
            case WeaponButton.WeaponType.Enhancer_PhotonCannon_Damage:
                return 12;
            case WeaponButton.WeaponType.Enhancer_Missile_Damage:
                return 10;
            case WeaponButton.WeaponType.Enhancer_PlasmaMissile_Damage:
                return 20;
            case WeaponButton.WeaponType.Enhancer_Gunner_Damage:
                return 25;
            case WeaponButton.WeaponType.Enhancer_Gunner_Photons:
                return 60;
        }
        return 0;
    }

    /// <summary>
    /// Maps a MaterialIndex to its atlas sprite; several indices share one sprite, and a value
    /// outside the enum falls back to the plain fire particle sprite.
    /// </summary>
    Atlas_WeaponProjectiles.SpriteNames GetMaterialNameForIndex(MaterialIndex index)
    {
        switch (index)
        {

            case MaterialIndex.Fire:
                return Atlas_WeaponProjectiles.SpriteNames.WeaponParticles_UniversalProjectile_Fire;
            case MaterialIndex.Ice:
                return Atlas_WeaponProjectiles.SpriteNames.WeaponParticles_Ice;
            case MaterialIndex.Shock:
                return Atlas_WeaponProjectiles.SpriteNames.WeaponParticles_Shock;
            case MaterialIndex.Plasma:
                return Atlas_WeaponProjectiles.SpriteNames.Plasma_Blue;
            case MaterialIndex.GunnerCannon:
                return Atlas_WeaponProjectiles.SpriteNames.WeaponParticles_GunnerCannon;
            case MaterialIndex.Steel:
                return Atlas_WeaponProjectiles.SpriteNames.WeaponParticles_Steel;
            case MaterialIndex.Missile_Standard:
                return Atlas_WeaponProjectiles.SpriteNames.WeaponParticles_MissileStandard;
            case MaterialIndex.WaveBlade:
                return Atlas_WeaponProjectiles.SpriteNames.WeaponParticles_UniversalProjectile_WaveBlade;
            case MaterialIndex.Missile_Plasma:
                return Atlas_WeaponProjectiles.SpriteNames.Plasma_Blue;
            case MaterialIndex.PhotonCannon:
                return Atlas_WeaponProjectiles.SpriteNames.Laser_Photon_Blue;
            case MaterialIndex.GunnerPhoton:
                return Atlas_WeaponProjectiles.SpriteNames.Laser_Photon_Blue;
        }
        return Atlas_WeaponProjectiles.SpriteNames.WeaponParticles_Fire;
    }


    /// <summary>
    /// Rebuilds damage, warhead, sprite, scale, detonation effect and homing from the mod counts
    /// stored for the player's current weapon set, and returns the warhead count: two for Gunner,
    /// zero when no warhead is found.
    /// </summary>
    public int SetAttributesForMods()
    {
        int currentModAttributes = 0;
        int bonusModQuantity = 0;
        int speedModQuantity = 0;
        int homingModQuantity = 0;
        int burstModQuantity = 0;
        int damageModifier = 0;
        // Defaults are set first so that a projectile with no owned warhead still has damage, no
        // growth and a small explosion.
        m_Projectile.m_SpriteBase.m_Damage = 10; //default damage
        m_ScaleGrowRate = 0; //no scale growth
        m_SpriteBase.m_DetonationEmitter1 = ParticleSpawnManager.Emitters.SmallExplosion; // default
        m_WarheadType = WeaponButton.WeaponType.LastEnum; // no warhead

        switch (m_ProjectileType)
        {
            #region Type Projecile
            // Gunner always reports two bonus mods and uses the photon sprite if any photon
            // enhancer is owned, otherwise the cannon sprite; on a non-missile prefab ApplyWarhead
            // scales these by 1.1 and 1.0.
            case ProjectileType.Gunner:
                bonusModQuantity = 2;
                m_WarheadType = WeaponButton.WeaponType.Warhead_Cannon_Standard;
                if (bonusModQuantity > 0)
                {
                    if (LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet, (int)WeaponButton.WeaponType.Enhancer_Gunner_Photons] > 0)
                    {
                        ApplyWarhead(2, MaterialIndex.GunnerPhoton, true);
                    }
                    else
                    {
                        ApplyWarhead(1, MaterialIndex.GunnerCannon, true);
                    }
                }
                // The tracking offset is half the tracking enhancer count over its stack limit;
                // GetMaxQuantity with bypass returns 10 for enhancer types, so 4 levels give 4 /
                // 10 * 0.5 = 0.2.
                PlayerShipGunner.mTrackingSpeedOffset = LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet, (int)WeaponButton.WeaponType.Enhancer_Gunner_Tracking] / (float)UniversalProjectile.GetMaxQuantity(WeaponButton.WeaponType.Enhancer_Gunner_Tracking, true);
                PlayerShipGunner.mTrackingSpeedOffset *= 0.5f;
                //disable any special effects
                m_ProjectileCollider.transform.position = transform.position;
                // Gunner shots do not home: both the component and its sphere trigger are turned
                // off.
                m_HomingProjectile.enabled = false;
                m_HomingProjectile.m_SphereCollider.enabled = false;
                //apply damage to the projectile
                m_Projectile.m_SpriteBase.m_Damage = 25; //default
                damageModifier = LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet, (int)WeaponButton.WeaponType.Enhancer_Gunner_Damage];
                // Example: one damage and one photon enhancer give 25 + 1 * 25 + 1 * 60 = 110
                // damage.
                m_Projectile.m_SpriteBase.m_Damage += damageModifier * GetDamageForDamageEnhancer(WeaponButton.WeaponType.Enhancer_Gunner_Damage);

                damageModifier = LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet, (int)WeaponButton.WeaponType.Enhancer_Gunner_Photons];
                m_Projectile.m_SpriteBase.m_Damage += damageModifier * GetDamageForDamageEnhancer(WeaponButton.WeaponType.Enhancer_Gunner_Photons);

                PlayerShipGunner.mTrackingSpeedOffset = LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet, (int)WeaponButton.WeaponType.Enhancer_Gunner_Tracking] / (float)UniversalProjectile.GetMaxQuantity(WeaponButton.WeaponType.Enhancer_Gunner_Tracking, true);
                PlayerShipGunner.mTrackingSpeedOffset *= 0.5f;

                // Returning here skips the second configuration pass, so Gunner keeps the default
                // small explosion and homing stays off.
                return bonusModQuantity;
                #endregion

            case ProjectileType.Missile:
                #region Missiles
                // Scans weapon type indices 0 to 54 for missile-category mods; the scan ends at
                // the first one with a nonzero count, and only the two warhead types below change
                // the settings.
                for (int i = 0; i <= 54; i++)
                {
                    if (WeaponModWindowItem.GetCategoryForType((WeaponButton.WeaponType)i) == WeaponModWindow.ModCategory.Missile)
                    {
                        // Count of this mod owned in the current weapon set, from a 2D array
                        // indexed by weapon set and weapon type.
                        currentModAttributes = LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet, i];
                        if (currentModAttributes > 0)
                        {
                            switch ((WeaponButton.WeaponType)i)
                            {
                                case WeaponButton.WeaponType.Warhead_Missile_Standard:
                                    m_WarheadType = WeaponButton.WeaponType.Warhead_Missile_Standard;
                                    bonusModQuantity = currentModAttributes;
                                    homingModQuantity = LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet, (int)WeaponButton.WeaponType.Enhancer_Missile_Homing];
                                    damageModifier = LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet, (int)WeaponButton.WeaponType.Enhancer_Missile_Damage];
                                    speedModQuantity = LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet, (int)WeaponButton.WeaponType.Enhancer_Missile_Speed];

                                    ApplyWarhead(1, MaterialIndex.Missile_Standard, true);
                                    m_Projectile.m_SpriteBase.m_Damage = GetDamageForWardhead((WeaponButton.WeaponType)i); //from warhead
                                    // Each warhead level past the first cuts 10% of base damage,
                                    // truncated: with base 20 and 3 levels, 20 - (int)(2 * 2.0) =
                                    // 16, then each missile damage enhancer adds 10.
                                    m_Projectile.m_SpriteBase.m_Damage -= (int)((bonusModQuantity - 1) * (m_Projectile.m_SpriteBase.m_Damage * 0.1f)); //weapon mod multiplier
                                    m_Projectile.m_SpriteBase.m_Damage += damageModifier * GetDamageForDamageEnhancer(WeaponButton.WeaponType.Enhancer_Missile_Damage); //Enchancer modifier
                                    break;

                                case WeaponButton.WeaponType.Warhead_Missile_Plasma:
                                    m_WarheadType = WeaponButton.WeaponType.Warhead_Missile_Plasma;
                                    bonusModQuantity = currentModAttributes;
                                    // Plasma missiles read their own homing and damage enhancers
                                    // but no speed enhancer, so speedModQuantity stays 0.
                                    homingModQuantity = LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet, (int)WeaponButton.WeaponType.Enhancer_PlasmaMissile_Homing]; ;
                                    damageModifier = LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet, (int)WeaponButton.WeaponType.Enhancer_PlasmaMissile_Damage];

                                    ApplyWarhead(1, MaterialIndex.Missile_Plasma, true);
                                    m_Projectile.m_SpriteBase.m_Damage = GetDamageForWardhead((WeaponButton.WeaponType)i); //from warhead
                                    m_Projectile.m_SpriteBase.m_Damage -= (int)((bonusModQuantity - 1) * (m_Projectile.m_SpriteBase.m_Damage * 0.1f)); //weapon mod multiplier
                                    m_Projectile.m_SpriteBase.m_Damage += damageModifier * GetDamageForDamageEnhancer(WeaponButton.WeaponType.Enhancer_PlasmaMissile_Damage); //Enchancer modifier
                                    break;
                            }
                            break;
                        }
                    }
                }
                #endregion
                break;

            default:
                #region Cannons
                // The same first-match scan, over cannon-category mods.
                for (int i = 0; i <= 54; i++)
                {
                    if (WeaponModWindowItem.GetCategoryForType((WeaponButton.WeaponType)i) == WeaponModWindow.ModCategory.Cannon)
                    {
                        currentModAttributes = LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet, i];
                        if (currentModAttributes > 0)
                        {
                            switch ((WeaponButton.WeaponType)i)
                            {
                                case WeaponButton.WeaponType.Warhead_Cannon_Standard:
                                    #region Standard Cannons
                                    m_WarheadType = WeaponButton.WeaponType.Warhead_Cannon_Standard;

                                    homingModQuantity = LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet, (int)WeaponButton.WeaponType.Enhancer_Cannon_Homing];
                                    speedModQuantity = LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet, (int)WeaponButton.WeaponType.Enhancer_Cannon_Speed];
                                    damageModifier = LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet, (int)WeaponButton.WeaponType.Enhancer_Cannon_Damage];
                                    // Only the standard cannon reads a burst count; it is passed
                                    // to ApplyBurstSettings after the switch.
                                    burstModQuantity = LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet, (int)WeaponButton.WeaponType.Enhancer_Cannon_Burst];

                                    bonusModQuantity = currentModAttributes;

                                    m_WarHeadScale = m_DefaultWarheadScale;
                                    mPlayerArmed = true;    // special code for weapon select window - theres no projectileFire class to initialize this
                                    m_Projectile.m_SpriteBase.m_Damage = GetDamageForWardhead((WeaponButton.WeaponType)i); //from warhead
                                    // Example: 3 standard warheads and 2 damage enhancers give 10
                                    // - (int)(2 * 1.0) + 2 * 4 = 16.
                                    m_Projectile.m_SpriteBase.m_Damage -= (int)((bonusModQuantity - 1) * (m_Projectile.m_SpriteBase.m_Damage * 0.1f)); //weapon mod multiplier
                                    m_Projectile.m_SpriteBase.m_Damage += damageModifier * GetDamageForDamageEnhancer(WeaponButton.WeaponType.Enhancer_Cannon_Damage); //Enchancer modifier

                                    // Five scale modifiers make the spawn scale 1.4 times
                                    // m_WarHeadScale, since 10% is added per modifier past the
                                    // first.
                                    ApplyWarhead(5, MaterialIndex.Fire, true);
                                    break;
                                #endregion

                                case WeaponButton.WeaponType.Warhead_Cannon_WaveBlade:
                                    #region WaveBlade
                                    m_WarheadType = WeaponButton.WeaponType.Warhead_Cannon_WaveBlade;

                                    bonusModQuantity = currentModAttributes;
                                    homingModQuantity = LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet, (int)WeaponButton.WeaponType.Enhancer_WaveBlade_Homing];
                                    speedModQuantity = LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet, (int)WeaponButton.WeaponType.Enhancer_WaveBlade_Speed];
                                    damageModifier = LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet, (int)WeaponButton.WeaponType.Enhancer_WaveBlade_Damage];

                                    // Wave blades start at a fifth of the default scale, so with
                                    // the 1.4 factor from ApplyWarhead they spawn at 0.28 times
                                    // default before growing.
                                    m_WarHeadScale = m_DefaultWarheadScale * 0.2f;
                                    mPlayerArmed = true;    // special code for weapon select window - theres no projectileFire class to initialize this
                                    // When m_IsMissile is false, the second pass replaces this
                                    // with the wave blade's real growth rate and sets its
                                    // duration.
                                    m_ScaleGrowRate = 1;

                                    m_Projectile.m_SpriteBase.m_Damage = GetDamageForWardhead((WeaponButton.WeaponType)i); //from warhead
                                    m_Projectile.m_SpriteBase.m_Damage -= (int)((bonusModQuantity - 1) * (m_Projectile.m_SpriteBase.m_Damage * 0.1f)); //weapon mod multiplier
                                    m_Projectile.m_SpriteBase.m_Damage += damageModifier * GetDamageForDamageEnhancer(WeaponButton.WeaponType.Enhancer_WaveBlade_Damage); //Enchancer modifier

                                    ApplyWarhead(5, MaterialIndex.WaveBlade, true);
                                    break;
                                #endregion

                                case WeaponButton.WeaponType.Warhead_Cannon_Photon:
                                    #region Photon
                                        m_WarheadType = WeaponButton.WeaponType.Warhead_Cannon_Photon;

                                        bonusModQuantity = currentModAttributes;
                                        homingModQuantity = LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet, (int)WeaponButton.WeaponType.Enhancer_PhotonCannon_Homing];
                                        damageModifier = LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet, (int)WeaponButton.WeaponType.Enhancer_PhotonCannon_Damage];

                                        m_WarHeadScale = m_DefaultWarheadScale;
                                        mPlayerArmed = true;    // special code for weapon select window - theres no projectileFire class to initialize this
                                        // Photon cannons do not grow, so the spawn handler leaves
                                        // their scale alone.
                                        m_ScaleGrowRate = 0;

                                        m_Projectile.m_SpriteBase.m_Damage = GetDamageForWardhead((WeaponButton.WeaponType)i); //from warhead
                                        // Example: base 60 with 3 warhead levels loses (int)(2 *
                                        // 6.0) = 12, and one photon damage enhancer adds 12,
                                        // giving 60.
                                        m_Projectile.m_SpriteBase.m_Damage -= (int)((bonusModQuantity - 1) * (m_Projectile.m_SpriteBase.m_Damage * 0.1f)); //weapon mod multiplier
                                        m_Projectile.m_SpriteBase.m_Damage += damageModifier * GetDamageForDamageEnhancer(WeaponButton.WeaponType.Enhancer_PhotonCannon_Damage); //Enchancer modifier
                                        ApplyWarhead(5, MaterialIndex.PhotonCannon, true);
                                        break;
                                    #endregion
                            }
                            break;
                        }
                    }
                }
                #endregion
                break;
        }

        // Called with the burst count, which stays zero for every warhead except the standard
        // cannon.
        ApplyBurstSettings(burstModQuantity);

        #region Missiles
        // Second pass: effects and homing depend on m_IsMissile and the warhead chosen above; with
        // no warhead (LastEnum) neither switch matches and the defaults stay.
        if (m_IsMissile)
        {
            switch (m_WarheadType)
            {
                case WeaponButton.WeaponType.Warhead_Missile_Standard:
                    m_SpriteBase.m_DetonationEmitter1 = ParticleSpawnManager.Emitters.MediumExplosion;
                    if (homingModQuantity > 0)
                    {
                        m_HomingProjectile.enabled = true;
                        m_HomingProjectile.m_SphereCollider.enabled = true;
                        // The homing sphere grows 10% per homing level past the first, so 3 levels
                        // give 1.2 times its base scale.
                        m_HomingProjectile.m_SphereCollider.transform.localScale = m_HomingColliderScale + (m_HomingColliderScale * ((homingModQuantity - 1) * 0.1f));
                        // GetMaxQuantity with bypass returns 10 for enhancer types, so the factor
                        // is 20 and 3 homing levels give a turn speed of 60.
                        int divisibleReductionFactor = 200 / GetMaxQuantity(WeaponButton.WeaponType.Enhancer_Missile_Homing, true);
                        m_HomingProjectile.m_TurnToFaceSpeed = divisibleReductionFactor * homingModQuantity;
                    }
                    else
                    {
                        m_HomingProjectile.enabled = false;
                        m_HomingProjectile.m_SphereCollider.enabled = false;
                    }
                    break;

                case WeaponButton.WeaponType.Warhead_Missile_Plasma:
                    // Plasma missiles detonate with the blue laser hit; their turn speed factor
                    // uses the standard missile homing limit.
                    m_SpriteBase.m_DetonationEmitter1 = ParticleSpawnManager.Emitters.LaserHitBlue;
                    if (homingModQuantity > 0)
                    {
                        m_HomingProjectile.enabled = true;
                        m_HomingProjectile.m_SphereCollider.enabled = true;
                        m_HomingProjectile.m_SphereCollider.transform.localScale = m_HomingColliderScale + (m_HomingColliderScale * ((homingModQuantity - 1) * 0.1f));
                        int divisibleReductionFactor = 200 / GetMaxQuantity(WeaponButton.WeaponType.Enhancer_Missile_Homing, true);
                        m_HomingProjectile.m_TurnToFaceSpeed = divisibleReductionFactor * homingModQuantity;
                    }
                    else
                    {
                        m_HomingProjectile.enabled = false;
                        m_HomingProjectile.m_SphereCollider.enabled = false;
                    }
                    break;
            }
        }
        #endregion
        else
        {
            #region cannons
            switch (m_WarheadType)
            {
                #region standard cannons
                case WeaponButton.WeaponType.Warhead_Cannon_Standard:
                    m_SpriteBase.m_DetonationEmitter1 = ParticleSpawnManager.Emitters.SmallExplosion;
                    // With no homing levels, both the component and its trigger are switched off
                    // so settings from an earlier configuration do not carry over.
                    if (homingModQuantity > 0)
                    {
                        m_HomingProjectile.enabled = true;
                        m_HomingProjectile.m_SphereCollider.enabled = true;
                        m_HomingProjectile.m_SphereCollider.transform.localScale = m_HomingColliderScale + (m_HomingColliderScale * ((homingModQuantity - 1) * 0.1f));
                        int divisibleReductionFactor = 200 / GetMaxQuantity(WeaponButton.WeaponType.Enhancer_Cannon_Homing, true);
                        m_HomingProjectile.m_TurnToFaceSpeed = divisibleReductionFactor * homingModQuantity;
                    }
                    else
                    {
                        m_HomingProjectile.enabled = false;
                        m_HomingProjectile.m_SphereCollider.enabled = false;
                    }
                    break;
                #endregion
                case WeaponButton.WeaponType.Warhead_Cannon_WaveBlade:
                    #region WaveBlade
                    // Wave blades grow for half a second at 5 times the spawn scale per second,
                    // plus 0.5 per speed level, so 2 speed levels give 6.
                    m_ScaleGrowDuration = 0.5f;
                    m_ScaleGrowRate = 5 + (speedModQuantity * 0.5f);
                    m_SpriteBase.m_DetonationEmitter1 = ParticleSpawnManager.Emitters.LaserHitBlue;

                    if (homingModQuantity > 0)
                    {
                        m_HomingProjectile.enabled = true;
                        m_HomingProjectile.m_SphereCollider.enabled = true;
                        m_HomingProjectile.m_SphereCollider.transform.localScale = m_HomingColliderScale + (m_HomingColliderScale * ((homingModQuantity - 1) * 0.1f));
                        int divisibleReductionFactor = 200 / GetMaxQuantity(WeaponButton.WeaponType.Enhancer_WaveBlade_Homing, true);
                        m_HomingProjectile.m_TurnToFaceSpeed = divisibleReductionFactor * homingModQuantity;
                    }
                    else
                    {
                        m_HomingProjectile.enabled = false;
                        m_HomingProjectile.m_SphereCollider.enabled = false;
                    }
                    break;
                #endregion
                case WeaponButton.WeaponType.Warhead_Cannon_Photon:
                    #region Photon
                        // Photon cannons detonate with the same blue laser hit as wave blades.
                        m_SpriteBase.m_DetonationEmitter1 = ParticleSpawnManager.Emitters.LaserHitBlue;

                        if (homingModQuantity > 0)
                        {
                            m_HomingProjectile.enabled = true;
                            m_HomingProjectile.m_SphereCollider.enabled = true;
                            m_HomingProjectile.m_SphereCollider.transform.localScale = m_HomingColliderScale + (m_HomingColliderScale * ((homingModQuantity - 1) * 0.1f));
                            int divisibleReductionFactor = 200 / GetMaxQuantity(WeaponButton.WeaponType.Enhancer_PhotonCannon_Homing, true);
                            m_HomingProjectile.m_TurnToFaceSpeed = divisibleReductionFactor * homingModQuantity;
                        }
                        else
                        {
                            m_HomingProjectile.enabled = false;
                            m_HomingProjectile.m_SphereCollider.enabled = false;
                        }
                        break;
                    #endregion

            }
            #endregion
        }
        // Moves the collider object back onto this projectile's own position after configuration.
        m_ProjectileCollider.transform.position = transform.position;
        return bonusModQuantity;
    }

    /// <summary>
    /// Applies the chosen warhead's look: missiles only swap emitters and mesh, while other
    /// projectiles also set whether sprite emitters are disabled and apply the spawn scale.
    /// m_WarheadType, and for cannons m_WarHeadScale, must be set before calling.
    /// </summary>
    private void ApplyWarhead(int scaleModifierCount, MaterialIndex matIndex, bool disableParticles)
    {
        if (m_IsMissile) // swap special effects when no projectile modes where active & detonation emitter
        {
            // Standard missiles get smoke and spark emitters, plasma missiles get none, and other
            // warhead types keep the inspector emitters.
            switch (m_WarheadType)  // easier to have the code here
            {
                case WeaponButton.WeaponType.Warhead_Missile_Standard:
                    m_TrailEmitter = ParticleSpawnManager.Emitters.MissileSmokeTrail;
                    m_ExhaustEmitter = ParticleSpawnManager.Emitters.MissileSparkExhaust;
                    break;
                case WeaponButton.WeaponType.Warhead_Missile_Plasma:
                    m_TrailEmitter = ParticleSpawnManager.Emitters.None;
                    m_ExhaustEmitter = ParticleSpawnManager.Emitters.None;
                    break;
            }
            m_AtlasSprite.ApplyMesh(mSpriteNames[(int)matIndex]);
        }
        else
        {
            m_AtlasSprite.ApplyMesh(mSpriteNames[(int)matIndex]);
            m_Projectile.m_SpriteBase.m_DisableEmitters = disableParticles;
            // The scale adds 10% of m_WarHeadScale per modifier past the first: 1 keeps it, 2
            // gives 1.1 times, 5 gives 1.4 times.
            m_WarHeadSpawnScale = m_WarHeadScale + (m_WarHeadScale * ((scaleModifierCount - 1) * 0.1f));
            m_ProjectileTansform.localScale = m_WarHeadSpawnScale;
        }
    }

    private void ApplyBurstSettings(int modifierCount)
    {
    }

    private void OnDetonate()
    {
    }

    /// <summary>
    /// Distance in the XY plane only; any z offset between the sprite and the target is ignored.
    /// </summary>
    private float GetDistanceFromTarget(Transform target)
    {
        return Vector2.Distance(new Vector2(m_SpriteBase.m_Transform.position.x, m_SpriteBase.m_Transform.position.y), new Vector2(target.position.x, target.position.y));
    }

    /// <summary>
    /// Stack limit for a type, including the raise from the advanced stacking add-in.
    /// </summary>
    public static int GetMaxQuantity(WeaponButton.WeaponType type)
    {
        return GetMaxQuantity(type, false);
    }

    /// <summary>
    /// Fixed limits for warheads, boosters and the gold shield. Every other type gets 10, raised to
    /// 15 when the advanced stacking add-in count is exactly 1, unless bypassAddIns skips that
    /// check; the tracking and homing formulas pass true so their scaling stays based on 10.
    /// </summary>
    public static int GetMaxQuantity(WeaponButton.WeaponType type, bool bypassAddIns)
    {
        switch (type)
        {
            case WeaponButton.WeaponType.Warhead_Cannon_Standard:
                return 6;
            case WeaponButton.WeaponType.Warhead_Cannon_WaveBlade:
                return 7;
            case WeaponButton.WeaponType.Warhead_Cannon_Laser:
                return 3;
            case WeaponButton.WeaponType.Warhead_Cannon_Photon:
                return 5;
            case WeaponButton.WeaponType.Warhead_Missile_Standard:
                return 5;
            case WeaponButton.WeaponType.Warhead_Missile_Plasma:
                return 9;
            case WeaponButton.WeaponType.Booster_Damage:
                return 1000;
            case WeaponButton.WeaponType.Booster_Aptitude:
                return 100;
            case WeaponButton.WeaponType.Booster_Resistance:
            case WeaponButton.WeaponType.Booster_Shield:
            case WeaponButton.WeaponType.Booster_Turret:
            case WeaponButton.WeaponType.Booster_Fortune:
                return 100;
            case WeaponButton.WeaponType.Special_GoldShield:
                return 1;
        }
        if (!bypassAddIns)
            if (AddIns.GetPurchasedAddins(AddInsWindow.AddInType.advanced_stacking) == 1)
                return 15;
        return 10;
    }
}
