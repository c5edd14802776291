/*
 * Shows health as a 3D row of filled blocks over background blocks, with one pair for each
 * possible health item, laid out from this object's position. UpdateBlocks, run from Start and
 * public, fills blocks for current health and shows background blocks up to the player's current
 * maximum. Update waits until HUDUnderlayTopBorder reports its position set, then runs Initialize
 * once. Initialize records the row's bottom and then initializes PlayerArmorMeter3D.
 */
using UnityEngine;

public class PlayerHealthMeter3D : MonoBehaviour 
{
	public GameObject m_BlockPrefab;
	public GameObject m_BlockBGPrefab;
	public static int mHealthPerBlock = 10;
	private Renderer[] m_Blocks;
	private Renderer[] m_BlocksBG;
	private Transform[] m_BlocksTrans;
	private Transform[] m_BlocksTransBG;
	[HideInInspector]
	public float m_LowestActiveBlockY;
	private Vector3 m_PrefabBoundSize;
	
	public static PlayerHealthMeter3D mSelf;
	
	private bool m_Initialized = false;
	private int m_LastMaxBlocks;

	void Awake()
	{
		mSelf = this;
				
		Vector3 pos = transform.position;
		Vector3 posBG = transform.position;
		// This object's own renderer is hidden; only its position serves as the row's start.
		GetComponent<Renderer>().enabled = false;
		m_PrefabBoundSize = m_BlockPrefab.GetComponent<Renderer>().bounds.size;
		
		m_Blocks = new Renderer[AttributeLineBlockRow.MaxItems(AttributeLineBlockRow.AttributeType.Health)];
		m_BlocksBG = new Renderer[m_Blocks.Length];
		m_BlocksTrans = new Transform[m_Blocks.Length];
		m_BlocksTransBG = new Transform[m_Blocks.Length];
		for(int i = 0; i < m_Blocks.Length; i++)
		{
			GameObject g = (GameObject)Instantiate(m_BlockPrefab);
			m_Blocks[i] = g.GetComponent<MeshRenderer>();
			m_Blocks[i].transform.parent = transform;
			m_Blocks[i].transform.position = pos;
			m_Blocks[i].enabled = false;
			m_BlocksTrans[i] = m_Blocks[i].transform;
			
			g = (GameObject)Instantiate(m_BlockBGPrefab);
			m_BlocksBG[i] = g.GetComponent<MeshRenderer>();
			m_BlocksBG[i].transform.parent = transform;
			m_BlocksBG[i].transform.position = posBG;
			m_BlocksBG[i].enabled = false;
			m_BlocksTransBG[i] = m_BlocksBG[i].transform;
			
			float zToUse = transform.position.z;
			// Each pair sits 1.1 prefab widths to the right of the previous one. posBG.z is set
			// 0.02 beyond this object's z.
			pos.x += m_PrefabBoundSize.x * 1.1f;
			posBG.x += m_PrefabBoundSize.x * 1.1f;
			posBG.z = zToUse + 0.02f;
		}
		
	}
	
	public void Initialize()
	{
		m_LowestActiveBlockY = m_BlocksBG[0].bounds.max.y - m_PrefabBoundSize.y * 1.1f;
		
		PlayerArmorMeter3D.mSelf.Initialize();
	}
	
	public float BlockVerticalSpacing
	{
		get
		{
			return m_PrefabBoundSize.y * 0.6f;
		}
	}
	
	void Start()
	{
		// Re-reads the prefab size, replacing the value taken in Awake.
		m_PrefabBoundSize = m_BlockPrefab.GetComponent<Renderer>().bounds.size;
		
		UpdateBlocks();
	}	

	void Update()
	{
		if(!m_Initialized && HUDUnderlayTopBorder.mPositionSet)
		{
			Initialize();
			m_Initialized = true;
		}
		
		if(PauseButton.mGamePaused)
		{
			return;
		}
	}
	
	public void UpdateBlocks()
	{
		if(PlayerShip.mSelf != null)
		{
			int blocks = 0;
			// Rounds up to whole blocks. Health 25 with 10 per block gives 2.5, so 3 blocks;
			// health 0 gives none.
			float blocksFloat = (float)PlayerShip.mSelf.m_SpriteBase.m_Health / (float)mHealthPerBlock;
			blocks = (int)blocksFloat;
			
			// The maximum is the default health item count plus the player's additional health
			// blocks; background blocks are shown up to this count.
			int increasedHealth = LevelManager.mPlayerInfo.m_AdditionalHealthBlocks 
				+ AttributeLine.DefaultItems(AttributeLine.AttributeType.Health);
			
			if(blocksFloat > blocks)
			{
				blocks ++;
			}

			for(int i = 0; i < m_Blocks.Length; i++)
			{
				m_Blocks[i].enabled = blocks > i;
				
				m_BlocksBG[i].enabled = increasedHealth > i;
				
				if(increasedHealth == i+1
					&& m_LastMaxBlocks != increasedHealth)
				{
					m_LastMaxBlocks = increasedHealth;
				}
			}
		}		
	}
}
