/*
 * Turns a projectile into a mine whose sphere trigger reacts once per spawn to a sprite on the
 * Player layer. Hooked to its SpriteBase's spawn and detonate events, it re-arms on spawn and
 * clears its target and pending timers on detonation. When tripped it does one of three things:
 * counts down warning beeps before damaging every sprite in range, steers toward the player each
 * frame, or throws a full circle of shrapnel from a second ProjectileManager.
 */
using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
public class ProximityMine : MonoBehaviour {
	
	public ProximityAction m_ProximityAction;
	
	public Projectile m_Projectile;
	
	public AudioClip m_Audio_Beep;
	public int m_WarningBeeps = 2;
	private int m_WarningBeepsRemaining;
	public float m_SecondsPerBeep = 1;
	
	public SpriteBase m_SpriteBase;
	private SphereCollider m_SphereCollider;
	private Transform m_Transform;

	public float m_BlastRadius = 1;

	//VERY NAIVE IMPLEMENTATION
	public float m_SeekSpeed = 0.05f;
	private float m_TurnToFaceSpeed = 30;
	public ProjectileManager m_ShrapnelManager;
	private SpriteBase m_Target;
	
	public enum ProximityAction
	{
		Explode,
		Seek,
		ShrapnelBurst
	}
	
	void Awake()
	{
		m_SphereCollider = GetComponent<SphereCollider>();
		m_Transform = transform;
		
		// Subscribed in Awake, so m_SpriteBase must already be assigned in the editor when this
		// runs.
		m_SpriteBase.OnSpriteDetonate += m_SpriteBase_OnSpriteDetonate;
		m_SpriteBase.OnSpriteSpawn += m_SpriteBase_OnSpriteSpawn;
	}

	void m_SpriteBase_OnSpriteSpawn (SpriteBase sender)
	{
		if (m_ShrapnelManager != null)
		{
			// Recalls leftover shrapnel so the full pool is free for the next burst.
			m_ShrapnelManager.ResetAll();
		}
		m_Target = null;
		m_SphereCollider.enabled = true;
		m_WarningBeepsRemaining = m_WarningBeeps;
	}

	void m_SpriteBase_OnSpriteDetonate (SpriteBase sender)
	{
		m_Target = null;
		CancelInvoke();
	}
	
	void Start () {
		
	}
	
	
	float GetDistanceFromTarget(Transform target)
	{
		return Vector2.Distance(new Vector2(m_SpriteBase.m_Transform.position.x, m_SpriteBase.m_Transform.position.y), new Vector2(target.position.x, target.position.y));
	}
	
	void OnTriggerEnter(Collider collider)
	{
		// Ignores contacts until the sprite has entered the screen and its collider is on.
		if (m_SpriteBase.m_ColliderEnabled == true && m_SpriteBase.m_HasEnteredScreen == true)
		{
			SpriteBase colliderSpriteBase = collider.gameObject.GetComponent<SpriteBase>();
            if (colliderSpriteBase != null && colliderSpriteBase.m_LayerName == "Player")
            {
				TripProximity(colliderSpriteBase);
			}
		}
	}
	
	public void TripProximity(SpriteBase colliderSpriteBase)
	{
		// Each action disables the trigger first, so a mine trips only once until its next spawn.
		switch (m_ProximityAction)
		{
			case ProximityAction.Explode:
				m_SphereCollider.enabled = false;
                // Starts a beep chain. With 2 beeps at 1 second each, beeps sound 1 s and 2 s
                // after tripping and the blast comes at 3 s.
                Invoke("Audio_PlayBeep", m_SecondsPerBeep);
				break;
			case ProximityAction.Seek:
				m_SphereCollider.enabled = false;
				m_Target = colliderSpriteBase;
				m_Projectile.m_SpriteBase.SetDirection((m_Target.m_Transform.position - m_Projectile.m_SpriteBase.m_Transform.position).normalized * m_SeekSpeed);
				break;
			case ProximityAction.ShrapnelBurst:
				m_SphereCollider.enabled = false;
				DetonateBurst((colliderSpriteBase.m_Transform.position - m_Projectile.m_SpriteBase.m_Transform.position).normalized);
				break;
		}
	}
	
	void Update () {
		if (m_Target!=null)
		{
			// Re-aims every frame, turning the current direction toward the target at
			// m_TurnToFaceSpeed and rescaling it to m_SeekSpeed.
			m_Projectile.m_SpriteBase.SetDirection(SharedCode.SeekDirectionForVelocityAndTurnSpeed(m_Projectile.m_SpriteBase.Direction, m_Target.m_Transform.position, m_Projectile.m_SpriteBase.m_Transform.position, m_TurnToFaceSpeed) * m_SeekSpeed);
		}
	}

    void Audio_PlayBeep()
    {
        if (m_WarningBeepsRemaining > 0)
        {
            if (m_Audio_Beep != null && SharedCode.GameOptions.mSoundOn)
            {
                AudioSource.PlayClipAtPoint(m_Audio_Beep, gameObject.transform.position, SharedCode.GameOptions.SoundVolume);
            }
            m_WarningBeepsRemaining--;
            Invoke("Audio_PlayBeep", m_SecondsPerBeep);
        }
        else
        {
            DetonateProximity();
        }
    }
	void DetonateProximity()
	{
        if (SpriteBase.mAllSprites != null)
        {
            for (int i = 0; i < SpriteBase.mAllSprites.Length; i++)
            {
                // Hits only sprites that have entered the screen and are in play (not available),
                // other than this mine, and skips pickups. Distance is measured in x and y only.
                if (SpriteBase.mAllSprites[i].m_HasEnteredScreen == true && SpriteBase.mAllSprites[i].m_Available == false && SpriteBase.mAllSprites[i].m_Identity != m_SpriteBase.m_Identity)
                {
                    if (SpriteBase.mAllSprites[i].m_LayerName != "Pickup" && GetDistanceFromTarget(SpriteBase.mAllSprites[i].m_Transform) <= m_BlastRadius)
                    {
                        if (SpriteBase.mAllSprites[i].ApplyDamage(m_SpriteBase.m_Damage, null, false) == true)
                        {
                            SpriteBase.mAllSprites[i].Detonate();
                        }
                    }
                }
            }
        }
		
		m_Projectile.Detonate();
	}
	
	void DetonateBurst(Vector3 initialVelocity)
	{	
		if (m_ShrapnelManager != null)
		{
			// Spreads as many shards as the shrapnel pool holds across 360 degrees, starting from
			// the player's direction at the shrapnel manager's own speed.
			m_ShrapnelManager.SpawnSpread(initialVelocity.normalized * m_ShrapnelManager.m_Velocity.magnitude, 360, m_ShrapnelManager.m_TotalWeapons);
		}
		
		m_Projectile.Detonate();
	}
}
