/*
 * Keeps a fixed pool of projectile instances made from one prefab and launches them from inside
 * this object's mesh bounds. Awake builds the pool and kills every instance. Each launch method
 * then scans for the first projectile whose SpriteBase reports m_Available and fires it with a
 * position, a velocity and a size. Update drives timed launches by m_ManageSpawnType, comparing
 * LevelManager.mSceneInfo.m_Time against m_LastSpawn plus a random interval, or against a fuse set
 * by InvokeSpawn.
 */
using UnityEngine;

public class ProjectileManager : MonoBehaviour {
    public Projectile m_ProjectilePrefab;

    /// <summary>
    /// A single-bit mask of the prefab's layer, so the launch-point overlap test only sees
    /// colliders on that layer.
    /// </summary>
    private int m_PrefabLayerMask;
    /// <summary>
    /// The prefab's footprint: its collider's bounds size if it has one, or else its local scale.
    /// Only x is used, as a radius in GetLaunchPosition.
    /// </summary>
    private Vector3 m_PrefabBoundsSize;

    public int m_TotalWeapons;
    public float m_minSpawnTime = 1;
    public float m_maxSpawnTime = 2;
    /// <summary>
    /// The next timed launch is due once scene time passes this value plus m_SpawnTime.
    /// </summary>
    private float m_LastSpawn;

    public ManageSpawnType m_ManageSpawnType = ManageSpawnType.Automatic;

    public Vector3 m_Velocity;
    public float m_VelocityDeviation;
    public float m_SizeDeviation;

    private float m_SpawnTime;

    public Vector3 m_SpawnOffset = Vector3.zero;

    //triggered actions
    private InvokeSettings? m_InvokeSettings = null;
    private MeshRenderer m_meshRenderer;

    [HideInInspector]
    public Transform m_Transform;

    private bool m_HasAudioClip;

    /// <summary>
    /// rain should turn this on so a projectile is never off the screen by the rain code
    /// but rotating thingos can be off-screen to make em feel synchronous
    /// </summary>
    public bool m_AdjustOutsideScreen = false;

    [HideInInspector]
    public Projectile[] m_Projectiles;

    public enum ManageSpawnType
    {
        Manual,
        Automatic,
        Continuous,
        Invoked
    }

    void Awake()
    {
        gameObject.isStatic = false;

        m_meshRenderer = GetComponent<MeshRenderer>();
        m_Transform = transform;

        if (m_ProjectilePrefab != null)
        {
            // The pool size is fixed here, so m_TotalWeapons caps how many projectiles can be in
            // flight at once.
            m_Projectiles = new Projectile[m_TotalWeapons];

            for (int i = 0; i < m_TotalWeapons; i++)
            {
                m_Projectiles[i] = (Projectile)Instantiate(m_ProjectilePrefab);
                m_Projectiles[i].m_ParentManager = this;
                m_Projectiles[i].Kill(); //Turn off object at first by default

            }
            
            //Determine prefab layer mask
            m_PrefabLayerMask = 1 << m_ProjectilePrefab.gameObject.layer;

            //Determine prefab "bounds" size
            if (m_ProjectilePrefab.GetComponent<Collider>() != null)
            {
                m_PrefabBoundsSize = m_ProjectilePrefab.GetComponent<Collider>().bounds.size;
            }
            else
            {
                m_PrefabBoundsSize = m_ProjectilePrefab.transform.localScale;
            }
        }

        //Bool indicating whether there is an audio clip to play on spawn
        m_HasAudioClip = (GetComponent<AudioSource>() != null) && (GetComponent<AudioSource>().clip != null);

        //Some initializations in case not able to do it later
        m_SpreadVelocities = new Vector3[m_Projectiles.Length];
    }

    //debug display
    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawRay(transform.position, transform.forward);
    }

    //use this so we can have projectiles turn on off screen and stay synced to other projectiles that are always defiitely on-screen
    public void AdjustOutsideScreen()
    {
        Vector3 pos = m_Transform.position;
        MeshRenderer selfmeshr = GetComponent<MeshRenderer>();

        // Places the manager 0.1 units past the right screen edge plus its own mesh width, so
        // launches from inside its bounds start fully off-screen.
        pos.x = CameraHelper.mScreenBounds3D.m_Right + 0.1f;
        if (selfmeshr != null)
        {
            pos.x += selfmeshr.bounds.size.x;
        }
        m_Transform.position = pos;
    }

    //use this so we can have projectiles turn on off screen and stay synced to other projectiles that are always defiitely on-screen
    public static void AdjustAllManagersOutsideScreen()
    {
        ProjectileManager[] all_managers = (ProjectileManager[])FindObjectsOfType(typeof(ProjectileManager));
        if (all_managers != null)
        {
            for (int i = 0; i < all_managers.Length; i++)
            {
                if (all_managers[i].m_AdjustOutsideScreen)
                {
                    all_managers[i].AdjustOutsideScreen();
                }
            }
        }
    }

    void Start()
    {
        if (m_AdjustOutsideScreen)
        {
            AdjustOutsideScreen();
        }
        // Start runs after Awake, so the pool already exists when ResetAll kills it and seeds the
        // timers.
        ResetAll();
    }

    public void ResetAutoSpawn()
    {
        // Restarts the interval from now. The wait is drawn fresh each time between m_minSpawnTime
        // and m_maxSpawnTime, which is 1 to 2 seconds by default.
        m_LastSpawn = LevelManager.mSceneInfo.m_Time;
        m_SpawnTime = Random.Range(m_minSpawnTime, m_maxSpawnTime);
    }

    // Update is called once per frame
    void Update()
    {
        if (PauseButton.mGamePaused)
        {
            return;
        }

        switch (m_ManageSpawnType)
        {
            // Automatic waits until the whole pool is free again, so a new shot only starts after
            // every earlier projectile has been returned.
            case ManageSpawnType.Automatic:
                if (LevelManager.mSceneInfo.m_Time > m_SpawnTime + m_LastSpawn)
                {
                    if (AreAllProjectilesAvailable() == true)
                    {
                        AutoSpawn();
                        ResetAutoSpawn();
                    }
                }
                break;
            // Continuous fires one projectile each interval whether or not others are still
            // flying. If the pool is exhausted, AutoSpawn fires nothing but the timer still
            // restarts.
            case ManageSpawnType.Continuous:
                if (LevelManager.mSceneInfo.m_Time > m_SpawnTime + m_LastSpawn)
                {
                    AutoSpawn();
                    ResetAutoSpawn();
                }
                break;
            // Invoked fires once when the fuse set by InvokeSpawn runs out, then clears it so
            // InvokeSpawn can arm again. For example, a 3-second fuse started at time 10 fires on
            // the first frame after 13.
            case ManageSpawnType.Invoked:
                {
                    if (m_InvokeSettings!=null)
                    {
                        if (LevelManager.mSceneInfo.m_Time > (m_InvokeSettings.Value.m_FuseLength + m_InvokeSettings.Value.m_InvokeStarted))
                        {
                            AutoSpawn();
                            ResetAutoSpawn();
                            m_InvokeSettings = null;
                        }
                    }
                }
                break;
            default:
                break;
        }
    }
    public bool AreAllProjectilesAvailable()
    {
        for (int i=0; i<m_Projectiles.Length; i++)
        {
            if (m_Projectiles[i].m_SpriteBase.m_Available == false)
            {
                return false;	
            }
        }
        return true;
    }

    public int CountProjectilesAvailable()
    {
        int count = 0;
        for (int i = 0; i < m_Projectiles.Length; i++)
        {
            if (m_Projectiles[i].m_SpriteBase.m_Available == true)
            {
                count++;
            }
        }
        return count;
    }

    public void SetDefaultScale(Vector3 scale)
    {
        for (int i = 0; i < m_Projectiles.Length; i++)
        {
            m_Projectiles[i].m_DefaultScale = scale;
        }
    }

    public void SetMinMax(Vector3 min, Vector3 max)
    {
        for (int i = 0; i < m_Projectiles.Length; i++)
        {
            m_Projectiles[i].GetComponent<Renderer>().bounds.SetMinMax(min, max);
        }
    }

    public void ResetAll()
    {
        for (int i=0; i<m_Projectiles.Length; i++)
        {
            m_Projectiles[i].Kill();
        }
        
        // ResetAutoSpawn runs first and CancelTriggers then zeroes m_SpawnTime. The first timed
        // launch after a reset is therefore due on the next frame past the reset time, not after a
        // random wait.
        ResetAutoSpawn();
        CancelTriggers();
    }
    
    public void CancelTriggers()
    {
		m_InvokeSettings = null;
        m_SpawnTime = 0;
    }
    
    public Vector3 GetLaunchPosition(float scale)
    {
        // Without a mesh renderer, the launch point is the manager's own position flattened to z =
        // 0.
        Vector3 launchPosition = m_Transform.position;
        launchPosition.z = 0;
        
        if (m_meshRenderer != null)
        {
            int tries = 0; //make sure don't become indefinite loop     
            // Picks a random x,y inside the mesh bounds and retries while a sphere there overlaps
            // something on the prefab's layer, at most 5 picks. The fifth pick is used even if it
            // still overlaps. The radius is the prefab width times scale+0.1, so a width of 0.5
            // and a scale of 1.2 give 0.65.
            do
            {
                launchPosition = new Vector3(Random.Range(m_meshRenderer.bounds.min.x, m_meshRenderer.bounds.max.x), Random.Range(m_meshRenderer.bounds.min.y, m_meshRenderer.bounds.max.y), launchPosition.z);
                tries++;
            }
            while (Physics.CheckSphere(launchPosition, (m_PrefabBoundsSize.x * (scale + 0.1f)), m_PrefabLayerMask) == true && tries < 5);
        }
        return launchPosition;
    }

    public Vector3 GetDeviatedVelocity()
    {
        //Apply a random velocity based on deviation
        float angle = Mathf.Atan2(m_Velocity.y, m_Velocity.x);
        // Angle is in radians; a deviation of 0.2 around an angle of 1.0 picks from 0.8 to 1.2
        // before wrapping into [0, 2π).
        angle = Random.Range(angle - m_VelocityDeviation, angle + m_VelocityDeviation);
        angle = Mathf.Repeat(angle, Mathf.PI * 2f);
        // Keeps the speed of m_Velocity but only its x,y direction; z is dropped.
        return new Vector3(Mathf.Cos(angle) * m_Velocity.magnitude, Mathf.Sin(angle) * m_Velocity.magnitude, 0);
    }

    //A method of autospawning that is completely random based on a set of conditions
    //such as current velocity and max velocity range, etc
    public void AutoSpawn()
    {
        // Launches only the first available projectile per call, so one interval yields one shot.
        // With none free nothing happens and m_LastSpawn is left as it is.
        for (int i=0; i<m_Projectiles.Length; i++)
        {
            if (m_Projectiles[i].m_SpriteBase.m_Available == true)
            {
                float scale = GetDeviatedSize(ref m_Projectiles[i]);
                m_Projectiles[i].Fire(GetLaunchPosition(scale) + m_SpawnOffset, GetDeviatedVelocity());
				
				m_LastSpawn = LevelManager.mSceneInfo.m_Time;
                PlayAudioClip();
                break;
            }
        }
    }
    
    /// <summary>
    /// The factor is drawn from 1 to m_SizeDeviation and applied to m_DefaultScale, so 1.5 gives a
    /// factor from 1 to 1.5. A deviation of 0, 1 or below zero leaves the current scale untouched
    /// and returns 1.
    /// </summary>
    float GetDeviatedSize(ref Projectile projectile)
    {
		float devSize = 1;
		
        //Apply a random size based on deviation
        if (m_SizeDeviation > 0 && m_SizeDeviation != 1)
        {
            devSize = Random.Range(1.0f, m_SizeDeviation);
            projectile.m_LocalTransform.localScale = projectile.m_DefaultScale * devSize;
        }
		
		return devSize;
    }

    void SetSize(ref Projectile projectile, float scale)
    {
        projectile.m_LocalTransform.localScale = projectile.m_DefaultScale * scale;
    }

    public void ManualSpawnAimed(Vector3 target, Vector3 launchPosition, float speed, float currentForwardAngleInRadians, float maxTargetingDeviationInDegrees)
    {
        // Turns from the current heading toward the target by at most
        // maxTargetingDeviationInDegrees, then fires along the result at the given speed. For
        // example, a heading of 0°, a target at 90° and a limit of 30° give 30°.
        Vector3 velocity = SharedCode.CalculateVelocity2D(target, launchPosition, 1);
        float angle = SharedCode.CalculateAngleFromVelocity3D(velocity);
        currentForwardAngleInRadians = Mathf.MoveTowardsAngle(SharedCode.RadiansToDegrees(currentForwardAngleInRadians), SharedCode.RadiansToDegrees(angle), maxTargetingDeviationInDegrees);
        angle = SharedCode.DegreesToRadians(currentForwardAngleInRadians);
        velocity = SharedCode.CalculateVelocity3DFromAngle(angle) * speed;
        ManualSpawn(velocity, launchPosition);
    }

    public void ManualSpawn()
    {
        ManualSpawn(GetDeviatedVelocity(), GetLaunchPosition(1));
    }

    /// <summary>
    /// Uses the same one-projectile scan as AutoSpawn, but the caller supplies position and
    /// velocity. The random size is still applied, while the launch point is not checked for
    /// overlap.
    /// </summary>
    public void ManualSpawn(Vector3 velocity, Vector3 launchPosition)
    {
        for (int i=0; i<m_Projectiles.Length; i++)
        {
            if (m_Projectiles[i].m_SpriteBase.m_Available == true)
            {
                float scale = GetDeviatedSize(ref m_Projectiles[i]);
				
                m_Projectiles[i].Fire(launchPosition + m_SpawnOffset, velocity);
				
				m_LastSpawn = LevelManager.mSceneInfo.m_Time;
                PlayAudioClip();
                break;
            }
        }
    }

    //Required for bulletSpread_Radial (and doesn't work without the aim)
    Vector3[] m_SpreadVelocities;

    //This method is usually for boss spreads
    public void SpawnSpread(Vector3 velocity, float spreadAngleInDegrees, int shotsToFire)
    {
        SpawnSpread(velocity, spreadAngleInDegrees, shotsToFire, GetLaunchPosition(1));
    }

    //This method is usually for boss spreads
    public void SpawnSpread(Vector3 velocity, float spreadAngleInDegrees, int shotsToFire, Vector3 launchPosition)
    {
        //Get the velocities based on total shots and spread angle (with dimensions included such as 2D or 3D)
        SharedCode.GetSpreadVelocities(velocity, shotsToFire, spreadAngleInDegrees, ref m_SpreadVelocities);

        //Spawn each projectile with the specified velocities
        int j = 0;
        // Pairs each available projectile with the next spread velocity. It stops when shotsToFire
        // shots have gone or the pool runs out, so fewer shots leave if projectiles are busy. At
        // least one is fired whenever any projectile is free, because the count is checked after
        // launching.
        for (int i=0; i<m_Projectiles.Length; i++)
        {
            if (m_Projectiles[i].m_SpriteBase.m_Available == true)
            {
                float scale = GetDeviatedSize(ref m_Projectiles[i]);
				
                m_Projectiles[i].Fire(launchPosition + m_SpawnOffset, m_SpreadVelocities[j]);
				
				m_LastSpawn = LevelManager.mSceneInfo.m_Time;
                PlayAudioClip();
                
                //Track how many spawned
				j++;
                shotsToFire--;
                if (shotsToFire <= 0)
                {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Fires whatever the spawn mode and returns false only when no projectile is free. Unlike the
    /// other launches it leaves m_LastSpawn alone, so it does not delay timed launches.
    /// </summary>
    public bool ForceSpawn(Vector3 velocity, Vector3 launchPosition)
    {
        for (int i=0; i<m_Projectiles.Length; i++)
        {
            if (m_Projectiles[i].m_SpriteBase.m_Available == true)
            {
                float scale = GetDeviatedSize(ref m_Projectiles[i]);
				
                m_Projectiles[i].Fire(launchPosition + m_SpawnOffset, velocity);
                PlayAudioClip();
                return true;
            }
        }
        return false;
    }
	
    public bool ForceSpawn(Vector3 velocity, Vector3 launchPosition, float scale)
    {
        for (int i=0; i<m_Projectiles.Length; i++)
        {
            if (m_Projectiles[i].m_SpriteBase.m_Available == true)
            {
                SetSize(ref m_Projectiles[i], scale);
				
                m_Projectiles[i].Fire(launchPosition + m_SpawnOffset, velocity);
                PlayAudioClip();
                return true;
            }
        }
        return false;
    }

    public bool ForceSpawn(Vector3 velocity, Vector3 launchPosition, Vector3 rotation)
    {
        for (int i = 0; i < m_Projectiles.Length; i++)
        {
            if (m_Projectiles[i].m_SpriteBase.m_Available == true)
            {
                float scale = GetDeviatedSize(ref m_Projectiles[i]);

                m_Projectiles[i].Fire(launchPosition + m_SpawnOffset, velocity);
                // Set after Fire, because Fire's SetDirection also rotates the sprite and would
                // overwrite this value.
                m_Projectiles[i].m_SpriteBase.m_Transform.eulerAngles = rotation;
                PlayAudioClip();
                return true;
            }
        }
        return false;
    }

    void PlayAudioClip()
    {
        // Sound plays only when this object has an AudioSource with a clip and game sound is on.
        if (m_HasAudioClip && SharedCode.GameOptions.mSoundOn)
        {
            GetComponent<AudioSource>().Play();
        }
    }

    /// <summary>
    /// Arms a one-shot fuse timed from now, and returns false without changing it while one is
    /// already pending. Only Invoked mode consumes the fuse, and ResetAll or CancelTriggers
    /// discards it.
    /// </summary>
    public bool InvokeSpawn(float fuseLength)
    {
        if (m_InvokeSettings != null)
        {
            return false;
        }
        
        m_InvokeSettings = new InvokeSettings(fuseLength, LevelManager.mSceneInfo.m_Time);
        return true;
    }
	
	void OnDisable()
	{
		CancelInvoke();
	}
    
    /// <summary>
    /// Held as a nullable in m_InvokeSettings, where null means no fuse is pending.
    /// </summary>
    struct InvokeSettings
    {
        public float m_FuseLength;
        public float m_InvokeStarted;

        public InvokeSettings(float fuseLength, float invokeStarted)
        {
            m_FuseLength = fuseLength;
            m_InvokeStarted = invokeStarted;
        }
    }
}
