/*
 * HUD armor meter built from a row of cloned block meshes, each paired with a background block.
 * Awake creates as many pairs as the armor attribute's maximum, lays them out left to right and
 * hides them all. Update then shows one background block per unit of capacity and one foreground
 * block per started mArmorPerBlock of the ship's current armor, redrawing only when either count
 * changes. Initialize places the armor caption half a block below the health meter's lowest block,
 * so it depends on that value being set first.
 */
using UnityEngine;

public class PlayerArmorMeter3D : MonoBehaviour
{
	public GameObject m_BlockPrefab;
	public GameObject m_BlockBGPrefab;
	
	private Renderer[] m_Blocks; 
	private Renderer[] m_BlocksBG;  
	private Transform[] m_BlocksTrans; 
	private Transform[] m_BlocksTransBG;  
	private int m_LastBlocksValue; 
	private int m_LastCapacityValue;
	
	[HideInInspector]
	public float m_LowestActiveBlockY;
	
	private Bounds m_BlockBounds;
	
    public static PlayerArmorMeter3D mSelf;
    public static float mArmorDurationPerBlock = 5.0f;
    public static int mArmorPerBlock = 10;
    
    private bool m_CaptionEnabled;
    private float m_LastAssignedArmorBlockY;
    
    /// <summary>
    /// Depth offset applied to the z of the background blocks, giving them a different depth from
    /// the foreground row.
    /// </summary>
    Vector3 offset = new Vector3(0f, 0f, 0.02f);
    
    void Awake()
    {
    	mSelf = this;
    	Vector3 current = transform.position;
    	Vector3 currentBG = transform.position;
    	
    	// The anchor object's own mesh is hidden; only the cloned blocks are drawn.
    	GetComponent<Renderer>().enabled = false;
    	
    	// calc the block bounds
    	m_BlockBounds = m_BlockPrefab.GetComponent<Renderer>().bounds;
    	
    	m_Blocks = new Renderer[AttributeLineBlockRow.MaxItems(AttributeLineBlockRow.AttributeType.Armor)]; 
    	m_BlocksBG = new Renderer[m_Blocks.Length];  
		m_BlocksTrans = new Transform[m_Blocks.Length]; 
		m_BlocksTransBG = new Transform[m_Blocks.Length]; 
     	for(int i=0;i<m_Blocks.Length; i++)
		{
			GameObject go = (GameObject)GameObject.Instantiate(m_BlockPrefab);
			m_Blocks[i] = go.GetComponent<MeshRenderer>(); 
			m_Blocks[i].transform.parent = transform; 
			m_Blocks[i].transform.position = current; 
			m_Blocks[i].enabled = false; 
			
			m_BlocksTrans[i] = m_Blocks[i].transform;
			
			
			go = (GameObject)GameObject.Instantiate(m_BlockBGPrefab);
			m_BlocksBG[i] = go.GetComponent<MeshRenderer>(); 
			m_BlocksBG[i].transform.parent = transform; 
			m_BlocksBG[i].transform.position = currentBG; 
			m_BlocksBG[i].enabled = false; 
			m_BlocksTransBG[i] = m_BlocksBG[i].transform;
			
			float z = this.transform.position.z;
			// Each block sits 1.1 block widths after the previous one, which leaves a 10% gap.
			current.x += m_BlockPrefab.GetComponent<Renderer>().bounds.size.x * 1.1f;
			currentBG.x += m_BlockBGPrefab.GetComponent<Renderer>().bounds.size.x * 1.1f;
			currentBG.z = z + offset.z;
		}
		
		// calc the block bounds
    	m_BlockBounds = m_BlockPrefab.GetComponent<Renderer>().bounds;
    }
    
    public void Initialize()
    {
    	Vector3 captionPos = PlayerHUD3D.mSelf.m_ArmorCaptionTransform.position;
    	captionPos.y = PlayerHealthMeter3D.mSelf.m_LowestActiveBlockY - m_BlockBounds.size.y * .5f;
    	PlayerHUD3D.mSelf.m_ArmorCaptionTransform.position = captionPos;
    	
    	// Records a Y one spaced block height below the top of the first block.
    	m_LowestActiveBlockY = m_Blocks[0].bounds.max.y - (m_BlockBounds.size.y * 1.1f);
	}
	
	void Start()
	{

	}
	
	void Update()
	{
		if(PauseButton.mGamePaused)
		{
			return;
		}		
		UpdateBlocks();
	}
	
	public void UpdateBlocks()
	{
		if(PlayerShip.mSelf != null)
		{			
			int maxShown = 0; 
			// Example: 25 armor at 10 per block gives 2.5, which means 2 full blocks plus one for
			// the partial block, so 3 are shown.
			float armorBlocks = (float)PlayerShip.mSelf.m_Armor / (float)mArmorPerBlock;
			maxShown = (int)(armorBlocks);
			
			// Capacity is the default armor items plus purchased extra blocks. The caption is
			// enabled the first time capacity is positive and is never disabled here.
			int maxToShow = (LevelManager.mPlayerInfo.m_AdditionalArmorBlocks + AttributeLine.DefaultItems(AttributeLine.AttributeType.Armor));
			if(maxToShow > 0 && !m_CaptionEnabled)
			{
				PlayerHUD3D.mSelf.m_ArmorCaption.GetComponent<Renderer>().enabled = true; 
				m_CaptionEnabled = true; 
			}
			
			// need extra block to show last item
			if(armorBlocks > (int)armorBlocks)
			{
				maxShown ++;
			}
			
			// update the block count
			if(maxShown != m_LastBlocksValue || maxToShow != m_LastCapacityValue)
			{
				for(int i=0;i<m_Blocks.Length; i++)
				{
					// Counts above m_Blocks.Length have no block to enable, so the display is
					// capped at the attribute maximum.
					m_BlocksBG[i].enabled = maxToShow > i; 
					m_Blocks[i].enabled = maxShown > i; 
				}
				
				m_LastBlocksValue = maxShown;
				m_LastCapacityValue = maxToShow;
			}
		}
	}
}
