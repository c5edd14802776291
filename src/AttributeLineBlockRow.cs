using UnityEngine;

/// <summary>
/// An attribute line drawn as a row of blocks: default blocks, blocks bought with attribute points
/// and the blocks still open. The add button spends one attribute point on the next open block.
/// </summary>
public class AttributeLineBlockRow : AttributeLine
{
	public MeshRenderer m_BlockPrefab;
	public Material m_MaterialDefault;
	public Material m_MaterialAssigned;
	public Material m_MaterialOpen;
	public Clickable3DObject m_AddButton;

	public AudioClip m_Audio_Assign;
	public AudioClip m_Audio_Error;

	MeshRenderer[] m_Blocks;

	void Awake()
	{
		m_AddButton.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_AddButton_OnMouseUp);
	}

	/// <summary>
	/// Total blocks a row shows, default ones included; the HUD meters make this many blocks.
	/// </summary>
	public static int MaxItems(AttributeType type)
	{
		switch (type)
		{
			case AttributeType.Health:
				return 15;
			default:
				return 10;
		}
	}

	/// <summary>
	/// Points spent on this row, kept in the player info field of its attribute.
	/// </summary>
	ref int Assigned
	{
		get
		{
			switch (m_AttributeType)
			{
				case AttributeType.Armor:
					return ref LevelManager.mPlayerInfo.m_AdditionalArmorBlocks;
				case AttributeType.Health:
					return ref LevelManager.mPlayerInfo.m_AdditionalHealthBlocks;
				case AttributeType.Barter:
					return ref LevelManager.mPlayerInfo.m_AdditionalBarter;
				case AttributeType.Fortune:
					return ref LevelManager.mPlayerInfo.m_AdditionalFortune;
				case AttributeType.Gunners:
					return ref LevelManager.mPlayerInfo.m_AdditionalGunnerDuration;
				default:
					return ref LevelManager.mPlayerInfo.m_AdditionalShieldDuration;
			}
		}
	}

	/// <summary>
	/// Lays the blocks out in a row from this object's position the first time the tab opens.
	/// </summary>
	public void Initialize()
	{
		if (m_Blocks != null)
			return;

		m_Blocks = new MeshRenderer[MaxItems(m_AttributeType)];
		Vector3 position = transform.position;
		for (int i = 0; i < m_Blocks.Length; i++)
		{
			m_Blocks[i] = Instantiate(m_BlockPrefab) as MeshRenderer;
			m_Blocks[i].transform.parent = transform;
			m_Blocks[i].transform.position = position;
			position.x += m_Blocks[i].bounds.size.x * 1.1f;
		}
	}

	public void UpdateItemMaterials()
	{
		int defaultItems = DefaultItems(m_AttributeType);
		int filled = defaultItems + Assigned;

		for (int i = 0; i < m_Blocks.Length; i++)
		{
			if (i < defaultItems)
				m_Blocks[i].sharedMaterial = m_MaterialDefault;
			else if (i < filled)
				m_Blocks[i].sharedMaterial = m_MaterialAssigned;
			else
				m_Blocks[i].sharedMaterial = m_MaterialOpen;
		}
	}

	void m_AddButton_OnMouseUp(object sender, int fingerID)
	{
		// A point is spent only while one is left and the row still has an open block.
		if (LevelManager.mPlayerInfo.m_AttributePoints <= 0 || DefaultItems(m_AttributeType) + Assigned >= MaxItems(m_AttributeType))
		{
			PlayClip(m_Audio_Error);
			return;
		}

		LevelManager.mPlayerInfo.m_AttributePoints--;
		Assigned++;
		PlayClip(m_Audio_Assign);

		StatsOverlay.mSelf.UpdateAllItemMaterials();
		InventoryHUD_BG.UpdateAttributePointsCaption();
	}

	void PlayClip(AudioClip clip)
	{
		if (clip != null && SharedCode.GameOptions.mSoundOn)
			AudioSource.PlayClipAtPoint(clip, transform.position, SharedCode.GameOptions.SoundVolume);
	}
}
