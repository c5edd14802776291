/*
 * Shows remaining shield time as a row of GUITexture blocks, twice PlayerHealthMeter.mMaxBlocks
 * long. The row is laid out like PlayerHealthMeter's. Each unpaused frame it shows a count based
 * on time left whenever the ship's shield start time is positive.
 */
using UnityEngine;

public class PlayerShieldMeter : MonoBehaviour 
{
	public GUITexture m_GUITexture_BlockPrefab;
	public Vector2 m_Offset;
	
	private GUITexture[] m_Blocks;
	
	public static PlayerShieldMeter mSelf;
	
	void Awake()
	{
		mSelf = this;
		
		Rect r = new Rect(m_Offset.x, m_Offset.y, m_GUITexture_BlockPrefab.pixelInset.width, m_GUITexture_BlockPrefab.pixelInset.height);	
		
		m_Blocks = new GUITexture[PlayerHealthMeter.mMaxBlocks * 2];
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
				float maxBlocks = 0;
				if(PlayerShip.mSelf != null)
				{
					// There is one block per 4 seconds of timeout, scaled by the fraction of time
					// left, truncated, and never below 1. For example, a 12 s timeout gives 3
					// blocks, and at 6 s elapsed 1.5 truncates to 1. Past expiry the count stays
					// at 1 while the start time remains positive.
					maxBlocks = PlayerShip.mSelf.m_ShieldTimeout / 4.0f;
				}
				
				float timeUntilShieldTimeoutExpires = PlayerShip.mSelf.m_ShieldTimeout - (Time.time - PlayerShip.mSelf.m_ShieldStartTime);
				blocks = (int)(timeUntilShieldTimeoutExpires / PlayerShip.mSelf.m_ShieldTimeout * maxBlocks);
				if(blocks <= 0)
				{
					blocks = 1;
				}
			}
			
			for(int i = 0; i < m_Blocks.Length; i++)
			{
				m_Blocks[i].enabled = blocks > i;
			}
		}
	}
}
