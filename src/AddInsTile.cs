/*
 * One purchasable add-in tile in the add-ins window. SetType must run before the tile is used: it
 * sets the type, group, category, icon and title, and the window sorts its tiles by the category,
 * Price and group this produces. UpdateStatus reads the purchased count to show "Active" for owned
 * managed items, or a Use button and count for unmanaged ones. Buy opens the shared purchase
 * dialog. Use applies a consumable's effect to the player, reports the use through UseAddIn and
 * then refreshes the status.
 */
using System;
using UnityEngine;

public class AddInsTile : MonoBehaviour
{
	public TextMesh m_Title;
	public TextMesh m_PriceText;
	public TextMesh m_ButtonBuyText;
	public TextMesh m_StatusText;
	public TextMesh m_CountText;
	public GameObject m_Button_BuyBG;
	public GameObject m_Button_UseBG;
	public Clickable3DObject m_Button_Buy;
	public Clickable3DObject m_Button_Use;
	public AtlasSprite m_AtlasSprite;
	/// <summary>
	/// This field and the two below it are filled by SetType rather than in the editor.
	/// </summary>
	[HideInInspector]
	public AddInsWindow.AddInType m_AddInType;
	[HideInInspector]
	public AddInsWindow.AddInCategory m_Category;
	[HideInInspector]
	public AddInsWindow.AddInGroup m_Group;

	public MeshRenderer m_BackgroundMesh;
	/// <summary>
	/// Cached in Awake. The window places each tile by setting this transform's position.
	/// </summary>
	[HideInInspector]
	public Transform m_Transform;

	// audio
	public AudioClip m_Audio_UseAddin;
	public AudioClip m_Audio_Error;

	void Awake()
	{
		m_Transform = transform;

		// Both handlers ignore the sender and finger ID; the Use button is only visible while
		// HasConsumables holds.
		m_Button_Buy.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler( m_Button_Buy_OnMouseUp );
		m_Button_Use.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler( m_Button_Use_OnMouseUp );
	}

	void m_Button_Use_OnMouseUp( object sender, int fingerID )
	{
		UseUnmanagedAddin();
	}

	void m_Button_Buy_OnMouseUp( object sender, int fingerID )
	{
		// Buy the item
		BuyItem();
	}

	/// <summary>
	/// Start runs after the window's SetType call that follows Instantiate, so the category and
	/// type are already set when the status is first read.
	/// </summary>
	void Start()
	{
		// Update the text to show how many are in the count
		UpdateStatus();
	}

	void Update()
	{

	}

	public void ApplySelection( bool hilite )
	{
		
	}

	// property wrapper to the static type list
	public float Price
	{
		get
		{
			// Fixed prices per type; any type not listed here returns 0. For example, gold_50k
			// gives 2.99.
			switch(m_AddInType)
			{
			case AddInsWindow.AddInType.advanced_stacking:
				return 0.99f;
				
			case AddInsWindow.AddInType.ranks_advanced:
				return 2.99f;
				
			case AddInsWindow.AddInType.gold_10k:
				return 0.99f;
				
			case AddInsWindow.AddInType.gold_50k:
				return 2.99f;
				
			case AddInsWindow.AddInType.attribute_points:
				return 0.99f;
				
			case AddInsWindow.AddInType.attribute_points_5:
				return 2.99f;
				
			case AddInsWindow.AddInType.attribute_reset:
				return 0.99f;
				
			case AddInsWindow.AddInType.mission_pack_1:
				return 1.99f;
				
			case AddInsWindow.AddInType.adfree:
				return 0.99f;
			}

			return 0;
		}
	}

	public string TypeName
	{
		get
		{
			// Maps the type to its product ID string; the window matches this against store SKUs
			// to show prices.
			return( AddInsWindowItem.GetTypeName(m_AddInType) );
		}
	}

	public void SetType( AddInsWindow.AddInType type )
	{
		m_AddInType = type;
		// The group and category come from AddInsWindow's per-type tables; the category decides
		// whether the tile behaves as a one-time item or a consumable.
		m_Group = AddInsWindow.GetGroupForType(type);

		// Get the category as well
		m_Category = AddInsWindow.GetCategoryForType(type);

		switch(m_AddInType)
		{
		case AddInsWindow.AddInType.advanced_stacking:
		{
			m_AtlasSprite.ApplyMesh( Atlas_InAppItems.GetSpriteNameString( Atlas_InAppItems.SpriteNames.InAppIcon_StackLimit ) );
			break;
		}
		case AddInsWindow.AddInType.attribute_points:
		{
			m_AtlasSprite.ApplyMesh( Atlas_InAppItems.GetSpriteNameString( Atlas_InAppItems.SpriteNames.InAppIcon_AttributeBlock ) );
			break;
		}
		case AddInsWindow.AddInType.attribute_points_5:
		{
			m_AtlasSprite.ApplyMesh( Atlas_InAppItems.GetSpriteNameString( Atlas_InAppItems.SpriteNames.InAppIcon_AttributeBlock_5 ) );
			break;
		}
		case AddInsWindow.AddInType.attribute_reset:
		{
			m_AtlasSprite.ApplyMesh( Atlas_InAppItems.GetSpriteNameString( Atlas_InAppItems.SpriteNames.InAppIcon_AttributeReset ) );
			break;
		}
		case AddInsWindow.AddInType.gold_10k:
		{
			m_AtlasSprite.ApplyMesh( Atlas_InAppItems.GetSpriteNameString( Atlas_InAppItems.SpriteNames.InAppIcon_Gold ) );
			break;
		}
		case AddInsWindow.AddInType.gold_50k:
		{
			m_AtlasSprite.ApplyMesh( Atlas_InAppItems.GetSpriteNameString( Atlas_InAppItems.SpriteNames.InAppIcon_Gold_5 ) );
			break;
		}
		case AddInsWindow.AddInType.mission_pack_1:
		{
			m_AtlasSprite.ApplyMesh( Atlas_InAppItems.GetSpriteNameString( Atlas_InAppItems.SpriteNames.InAppIcon_MissionPack1 ) );
			break;
		}
		case AddInsWindow.AddInType.ranks_advanced:
		// ranks_advanced and adfree share one icon. Types with no case here keep the prefab's
		// sprite.
		case AddInsWindow.AddInType.adfree:
		{
			m_AtlasSprite.ApplyMesh( Atlas_InAppItems.GetSpriteNameString( Atlas_InAppItems.SpriteNames.InAppIcon_AdvancedRanks ) );
			break;
		}
		}

		// update the title
		m_Title.text = AddInsWindow.GetItemTitle(m_AddInType);

		ApplySelection(false);
	}

	public void BuyItem()
	{
		// Buying is ignored while the inventory dialog is open.
		if( InventoryHUD_BG.IsDialogShowing )
		{
			return;
		}

		// Show the purchase dialog
		AddInPurchaseDialog.mSelf.Show(m_AddInType, IsActiveItem);
	}

	// Called when opening the in-game buy dialog to workout if this item is already activated and not a consumable
	public bool IsActiveItem
	{
		get
		{
			// Only one category can match, so IsActiveItem and HasConsumables are never both true.
			return( m_Category == AddInsWindow.AddInCategory.Managed &&
			       SharedCode.AddIns.GetPurchasedAddins( m_AddInType ) > 0 );
		}
	}

	// Workout if this item is a consumable and the count is larger than 0
	public bool HasConsumables
	{
		get
		{
			return( m_Category == AddInsWindow.AddInCategory.Unmanaged &&
			       SharedCode.AddIns.GetPurchasedAddins( m_AddInType ) > 0 );
		}
	}

	public void UpdateStatus()
	{
		// Check if the item has been purchased or not based on if it is a managed purchase and is active
		if( IsActiveItem )
		{
			m_StatusText.gameObject.SetActive(true);
			m_Button_BuyBG.gameObject.SetActive(false);
			m_StatusText.text = "Active";
			m_PriceText.gameObject.SetActive(false);
		}
		else
		{
			// no purchases
			m_StatusText.gameObject.SetActive(false);
		}

		// Check if the item is a consumable
		if( HasConsumables )
		{
			m_Button_UseBG.gameObject.SetActive(true);
			m_CountText.gameObject.SetActive(true);
			// For example, a stored count of 3 shows "x 3".
			m_CountText.text = "x " + SharedCode.AddIns.GetPurchasedAddins(m_AddInType);
		}
		else
		{
			// hide the use button
			m_Button_UseBG.gameObject.SetActive(false);
			m_CountText.gameObject.SetActive(false);
		}
	}

	public void UseUnmanagedAddin()
	{
		// Stays 0 for types without a case here and for a reset with nothing allocated, so nothing
		// is consumed in those cases.
		int useAmount = 0;

		// Use the AddIn
		switch( m_AddInType )
		{
		case AddInsWindow.AddInType.gold_10k:
		{
			useAmount = 1;

			LevelManager.mPlayerInfo.IncrementGold( 10000 );
			SharedCode.LeaderBoardStats.IncrementValue( SharedCode.LeaderBoardStats.StatType.goldEarned, 10000 );

			InventoryHUD_BG.UpdateGoldCaption();

			EventCaption.mSelf.Show( "+ $10,000", Color.yellow );
			if( PlayerHUD3D.mSelf != null )
			{
				// "C0" formats the gold as currency with no decimals, using the current culture.
				// The player HUD may be absent, so it is null-checked, while EventCaption.mSelf is
				// not.
				PlayerHUD3D.mSelf.m_Gold.text = LevelManager.mPlayerInfo.m_Gold.ToString( "C0" );
			}
			break;
		}

		case AddInsWindow.AddInType.gold_50k:
		{
			useAmount = 1;

			LevelManager.mPlayerInfo.IncrementGold( 50000 );
			SharedCode.LeaderBoardStats.IncrementValue( SharedCode.LeaderBoardStats.StatType.goldEarned, 50000 );

			InventoryHUD_BG.UpdateGoldCaption();

			EventCaption.mSelf.Show( "+ $50,000", Color.yellow );
			if( PlayerHUD3D.mSelf != null )
			{
				PlayerHUD3D.mSelf.m_Gold.text = LevelManager.mPlayerInfo.m_Gold.ToString( "C0" );
			}
			break;
		}

		case AddInsWindow.AddInType.attribute_points:
		{
			useAmount = 1;
			LevelManager.mPlayerInfo.m_AttributePoints ++;
			EventCaption.mSelf.Show( "+ 1 Attribute Point", Color.cyan );
			
			InventoryHUD_BG.UpdateAttributePointsCaption();
			break;
		}

		case AddInsWindow.AddInType.attribute_points_5:
		{
			useAmount = 1;
			LevelManager.mPlayerInfo.m_AttributePoints += 5;
			EventCaption.mSelf.Show( "+ 5 Attribute Points", Color.cyan );
			
			InventoryHUD_BG.UpdateAttributePointsCaption();
			break;
		}

		case AddInsWindow.AddInType.attribute_reset:
		{
			// Example: 2 health blocks plus 1 armor block and zeros elsewhere gives 3. That adds 3
			// attribute points, zeros all six fields, shows "3 Attribute(s) Reset" and uses one
			// reset.
			int totalAmount = LevelManager.mPlayerInfo.m_AdditionalHealthBlocks +
				LevelManager.mPlayerInfo.m_AdditionalArmorBlocks +
				LevelManager.mPlayerInfo.m_AdditionalShieldDuration +
				LevelManager.mPlayerInfo.m_AdditionalBarter + 
				LevelManager.mPlayerInfo.m_AdditionalFortune +
				LevelManager.mPlayerInfo.m_AdditionalGunnerDuration;

			if( totalAmount > 0 )
			{
				useAmount = 1;
				LevelManager.mPlayerInfo.m_AttributePoints += totalAmount;

				LevelManager.mPlayerInfo.m_AdditionalHealthBlocks = 0;
				LevelManager.mPlayerInfo.m_AdditionalArmorBlocks = 0;
				LevelManager.mPlayerInfo.m_AdditionalShieldDuration = 0;
				LevelManager.mPlayerInfo.m_AdditionalBarter = 0;
				LevelManager.mPlayerInfo.m_AdditionalFortune = 0;
				LevelManager.mPlayerInfo.m_AdditionalGunnerDuration = 0;

				EventCaption.mSelf.Show( totalAmount + " Attribute(s) Reset", Color.cyan );
			}
			else
			{
				// Nothing is spent here: useAmount stays 0 and only the error sound plays.
				EventCaption.mSelf.Show( "No Points To Deallocate", Color.red );
				Audio_Error();
			}

			InventoryHUD_BG.UpdateAttributePointsCaption();
			break;
		}
		}

		// The stored count and the use sound change only when an effect was actually applied.
		if( useAmount > 0 )
		{
			SharedCode.AddIns.UseAddIn( m_AddInType, useAmount );

			Audio_UseAddin();
		}

		// Update the text to show how many are in the count
		UpdateStatus();
	}

	public void Audio_UseAddin()
	{
		if( m_Audio_UseAddin != null && SharedCode.GameOptions.mSoundOn )
		{
			// Unlike the dialog sounds, these clips play at the tile's position; they stay silent
			// when no clip is assigned or sound is off.
			AudioSource.PlayClipAtPoint( m_Audio_UseAddin, transform.position, SharedCode.GameOptions.SoundVolume );
		}
	}
	
	public void Audio_Error()
	{
		if( m_Audio_Error != null && SharedCode.GameOptions.mSoundOn )
		{
			AudioSource.PlayClipAtPoint( m_Audio_Error, transform.position, SharedCode.GameOptions.SoundVolume );
		}
	}
}
