/*
 * Gunner timer meter: a row of cloned blocks that counts down while the ship's gunner is active
 * and stacks under the other HUD meters. On each unpaused frame, UpdateBlocks picks a row height
 * below the health meter. It uses the armor caption instead when the ship has armor, and the
 * shield caption when a shield is running. It moves the caption and the blocks only when that
 * height changes, then shows as many blocks as the remaining time calls for.
 */
using UnityEngine;

public class PlayerGunnerMeter3D : MonoBehaviour
{
	public GameObject m_BlockPrefab; 
	
	private Renderer[] m_Blocks; 
	private Transform[] m_BlockTransforms; 
	private int m_LastBlocksValue; 
	
	[HideInInspector]
	public float m_LowestActiveBlockY;
	
	private Bounds m_BlockBounds;
	
    public static PlayerGunnerMeter3D mSelf;
    /// <summary>
    /// Seconds of gunner time per block; m_GunnerTimeout divided by this gives the block count for
    /// a full timer.
    /// </summary>
    public static float mGunnerDurationPerBlock = 5.0f;
    
    private float m_LastAssignedGunnerBlockY;
    
    void Awake()
    {
    	mSelf = this;
    	Vector3 current = transform.position;
    	
    	GetComponent<Renderer>().enabled = false;
    	
    	// calc the block bounds
    	m_BlockBounds = m_BlockPrefab.GetComponent<Renderer>().bounds;
    	
    	m_Blocks = new Renderer[AttributeLineBlockRow.MaxItems(AttributeLineBlockRow.AttributeType.Gunners)];
    	m_BlockTransforms = new Transform[m_Blocks.Length];
    	
     	for(int i=0;i<m_Blocks.Length; i++)
		{ 
			GameObject go = (GameObject)GameObject.Instantiate(m_BlockPrefab);
			m_Blocks[i] = go.GetComponent<MeshRenderer>();
			m_BlockTransforms[i] = m_Blocks[i].transform;
			 
			m_BlockTransforms[i].parent = transform; 
			m_BlockTransforms[i].position = current; 

			// Blocks are spaced 1.1 widths apart, leaving a 10% gap.
			current.x += m_BlockBounds.size.x * 1.1f;
			
			m_Blocks[i].enabled = false; 
		}
    }
    // Use this for initialization
    void Start()
    {
    	// calc the block bounds
    	m_BlockBounds = m_BlockPrefab.GetComponent<Renderer>().bounds;
    }
    
    // Update is called once per frame
    void Update()
    {
		if(PauseButton.mGamePaused)
		{
			return;
		}		
		UpdateBlocks();
    } 
    
	private void UpdateBlocks()
	{
		if(PlayerShip.mSelf != null)
		{			
			int maxShown = 0;
			// A zero start time means no gunner is active, so maxShown stays 0 and every block is
			// hidden.
			if(PlayerShip.mSelf.m_GunnerStartTime > 0)
			{
				float maxToShow = PlayerShip.mSelf.m_GunnerTimeout / mGunnerDurationPerBlock;
				// Example: with m_GunnerTimeout and GunnerTotalTimeout both 30 and 12 s elapsed, 6
				// blocks of capacity and 18 s left give 3.6, which is shown as 4. Once the time
				// runs out the value goes negative and no block is shown.
				float delay = PlayerShip.mSelf.GunnerTotalTimeout - (LevelManager.mSceneInfo.m_Time - PlayerShip.mSelf.m_GunnerStartTime);
				float percentTimeout = (delay / PlayerShip.mSelf.GunnerTotalTimeout) * maxToShow; 
				maxShown = (int)(percentTimeout);
				// need extra block to show last item
				if(percentTimeout > (int)percentTimeout)
				{
					maxShown ++;
				}
			}
			
			float newYPos = PlayerHealthMeter3D.mSelf.m_LowestActiveBlockY;
			
			// Move below the ARMOR	
			if(PlayerShip.mSelf.CombinedMaxArmor > 0)
			{
				 newYPos = PlayerHUD3D.mSelf.m_ArmorCaptionTransform.position.y - PlayerHealthMeter3D.mSelf.BlockVerticalSpacing;
			}
			
			// Move Below Shield if active
			if(PlayerShip.mSelf.m_ShieldStartTime > 0f || PlayerShip.mSelf.m_ShieldFadeOutStarted > 0)
			{
				newYPos = PlayerHUD3D.mSelf.m_ShieldCaptionTransform.position.y - PlayerHealthMeter3D.mSelf.BlockVerticalSpacing;
			}
			
			// Repositioning happens only when the height changes, not on every frame.
			if(m_LastAssignedGunnerBlockY != newYPos)
			{
				m_LastAssignedGunnerBlockY = newYPos;
				Vector3 captionPos = PlayerHUD3D.mSelf.m_GunnerCaptionTransform.position;
		    	captionPos.y = newYPos - (m_BlockBounds.size.y * .5f);
		    	PlayerHUD3D.mSelf.m_GunnerCaptionTransform.position = captionPos;
		    	
				for(int i=0; i<m_Blocks.Length; i++)
				{
					// center health blocks vertically
					captionPos = m_BlockTransforms[i].position;
					captionPos.y = newYPos - (m_BlockBounds.size.y * .5f);
		    		m_BlockTransforms[i].position = captionPos;
				}
				
		    	m_LowestActiveBlockY = m_Blocks[0].bounds.max.y - (m_BlockBounds.size.y * 1.1f);
			}
			
			// update the block count
			if(maxShown != m_LastBlocksValue)
			{
				for(int i=0;i<m_Blocks.Length; i++)
				{
					m_Blocks[i].enabled = maxShown > i;
				}
				m_LastBlocksValue = maxShown;
			}
		}
	}
}
