/*
 * Shows remaining shield time as a 3D block row, sized to the maximum number of shield items and
 * placed below the armor caption or the health row. Each unpaused frame it computes the block
 * count and a reference y. It moves the row only when that y changes and toggles renderers only
 * when the count changes. It reads PlayerHealthMeter3D.mSelf and PlayerHUD3D.mSelf, so both must
 * exist.
 */
using UnityEngine;

public class PlayerShieldMeter3D : MonoBehaviour 
{
	public GameObject m_BlockPrefab;
	/// <summary>
	/// Seconds of base shield timeout that each block stands for.
	/// </summary>
	public static float mShieldDurationPerBlock = 3.0f;
	
	private Renderer[] m_Blocks;
	private Transform[] m_BlockTransforms;
	[HideInInspector]
	public float m_LowestActiveBlockY;
	
	public static PlayerShieldMeter3D mSelf;
	private Bounds m_BlockBounds;
	
	/// <summary>
	/// Count last applied, so renderers are only toggled when it changes.
	/// </summary>
	private int m_LastBlocksValue;
	/// <summary>
	/// Reference y last applied; repositioning runs only when it changes.
	/// </summary>
	private float m_LastAssignedHealthBlockY;
	
	void Awake()
	{
		mSelf = this;
		
		Vector3 pos = transform.position;
		GetComponent<Renderer>().enabled = false;
		m_BlockBounds = m_BlockPrefab.GetComponent<Renderer>().bounds;
		
		m_Blocks = new Renderer[AttributeLineBlockRow.MaxItems(AttributeLineBlockRow.AttributeType.Shields)];
		m_BlockTransforms = new Transform[m_Blocks.Length];
		for(int i = 0; i < m_Blocks.Length; i++)
		{
			GameObject g = (GameObject)Instantiate(m_BlockPrefab);
			m_Blocks[i] = g.GetComponent<MeshRenderer>();
			m_BlockTransforms[i] = m_Blocks[i].transform;
			m_BlockTransforms[i].parent = transform;
			m_BlockTransforms[i].position = pos;
			pos.x += m_BlockBounds.size.x * 1.1f;
			m_Blocks[i].enabled = false;
		}
	}
	
	void Start()
	{
		m_BlockBounds = m_BlockPrefab.GetComponent<Renderer>().bounds;
	}	
	
	
	// Update is called once per frame
	void Update () 
	{
		if(PauseButton.mGamePaused)
		{
			return;
		}
		
		UpdateBlocks();
	}
	
	void UpdateBlocks()
	{
		if(PlayerShip.mSelf != null)
		{
			int blocks = 0;
			if(PlayerShip.mSelf.m_ShieldStartTime > 0)
			{
				// The maximum comes from m_ShieldTimeout, but the remaining fraction uses
				// ShieldTotalTimeout and scene time, rounded up. For example, with both at 9 s and
				// 4 s elapsed, 5/9 × 3 gives 1.67, so 2 blocks.
				float maxBlocks = PlayerShip.mSelf.m_ShieldTimeout / mShieldDurationPerBlock;
				float timeUntilShieldTimeoutExpires = PlayerShip.mSelf.ShieldTotalTimeout 
					- (LevelManager.mSceneInfo.m_Time - PlayerShip.mSelf.m_ShieldStartTime);
				
				float blocksF = (timeUntilShieldTimeoutExpires / PlayerShip.mSelf.ShieldTotalTimeout * maxBlocks);
				blocks = (int)blocksF;
				if(blocksF > blocks)
				{
					blocks ++;
				}
			}
			
			float healthBlocksBottom = PlayerHealthMeter3D.mSelf.m_LowestActiveBlockY;
			// With any armor, the row sits one BlockVerticalSpacing (0.6 block heights) under the
			// armor caption; otherwise it sits under the health row's lowest y.
			if(PlayerShip.mSelf.CombinedMaxArmor > 0)
			{
				healthBlocksBottom = PlayerHUD3D.mSelf.m_ArmorCaptionTransform.position.y - PlayerHealthMeter3D.mSelf.BlockVerticalSpacing;
			}
			if(m_LastAssignedHealthBlockY != healthBlocksBottom)
			{
				m_LastAssignedHealthBlockY = healthBlocksBottom;
				
				Vector3 newPos = PlayerHUD3D.mSelf.m_ShieldCaptionTransform.position;
				// The caption and every block are centred half a block height below the reference
				// y.
				newPos.y = healthBlocksBottom - m_BlockBounds.size.y * 0.5f;
				PlayerHUD3D.mSelf.m_ShieldCaptionTransform.position = newPos;
				for(int i = 0; i < m_Blocks.Length; i++)
				{
					newPos = m_BlockTransforms[i].position;
					newPos.y = healthBlocksBottom - m_BlockBounds.size.y * 0.5f;
					m_BlockTransforms[i].position = newPos;
				}
				// Same rule as the health meter: 1.1 block heights below the top of the first
				// block.
				m_LowestActiveBlockY = m_Blocks[0].bounds.max.y - m_BlockBounds.size.y * 1.1f;
			}
			
			if(blocks != m_LastBlocksValue)
			{
				for(int i = 0; i < m_Blocks.Length; i++)
				{
					m_Blocks[i].enabled = blocks > i;
				}
				m_LastBlocksValue = blocks;
			}
		}		
	}
}
