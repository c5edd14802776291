/*
 * Draws the player's health as a row of up to mMaxBlocks GUITexture blocks, each worth 10 health.
 * Awake lays them out left to right from m_Offset, spaced 1.1 prefab widths apart, all hidden.
 * Each unpaused frame then shows the first N blocks.
 */
using UnityEngine;

public class PlayerHealthMeter : MonoBehaviour 
{
	public GUITexture m_GUITexture_BlockPrefab;
	public Vector2 m_Offset;
	public static int mMaxBlocks = 12;
	private GUITexture[] m_Blocks;
	
	public static PlayerHealthMeter mSelf;
	
	void Awake()
	{
		mSelf = this;
		
		Rect r = new Rect(m_Offset.x, m_Offset.y, m_GUITexture_BlockPrefab.pixelInset.width, m_GUITexture_BlockPrefab.pixelInset.height);	
		
		m_Blocks = new GUITexture[mMaxBlocks];
		for(int i = 0; i < m_Blocks.Length; i++)
		{
			m_Blocks[i] = (GUITexture)Instantiate(m_GUITexture_BlockPrefab);
			m_Blocks[i].gameObject.transform.parent = transform;
			m_Blocks[i].pixelInset = r;
			
			r.x += m_GUITexture_BlockPrefab.pixelInset.width * 1.1f;
			
			m_Blocks[i].enabled = false;
			
			m_Blocks[i].transform.position = transform.position;
		}
	}

	void Update()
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
			// Integer division drops the remainder, but any positive health under 10 still shows
			// one block. For example, 25 shows 2 blocks, 5 shows 1, and 0 shows none. Health above
			// 120 still shows only 12 blocks.
			blocks = PlayerShip.mSelf.m_SpriteBase.m_Health / 10;
			
			if(blocks == 0 && PlayerShip.mSelf.m_SpriteBase.m_Health > 0)
			{
				blocks = 1;
			}				
			
			for(int i = 0; i < m_Blocks.Length; i++)
			{
				m_Blocks[i].enabled = blocks > i;
			}
		}		
	}	
}
