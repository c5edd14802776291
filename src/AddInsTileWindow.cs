using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Grid of add-in tiles. m_AddInsTiles is indexed by (int)AddInType, and the display order comes
/// from the sorted m_WindowItemOrderIndexes. Every walk over that order skips hidden types the same
/// way, so visible indexes agree across methods.
/// </summary>
public class AddInsTileWindow : MonoBehaviour
{
	public static AddInsTileWindow mSelf;

	// The number of tiles that should appear on a line
	const int maxItemsPerRow = 5;
	
	public AddInsTile m_AddInsTile_Prefab;
	
	[HideInInspector]
	public AddInsTile[] m_AddInsTiles;
	public ItemCoverOverlay m_ItemCoverOverlay;

	private MeshRenderer m_MeshRenderer;
	public string m_CameraTag;
	private Camera m_Camera;

	// The order to display the items
	List<AddInsWindow.WindowItemOrderIndex> m_WindowItemOrderIndexes = new List<AddInsWindow.WindowItemOrderIndex>();
	/// <summary>
	/// Index among visible tiles in display order, not an AddInType value; static, so shared by all
	/// instances.
	/// </summary>
	static public int mSelectedItemIndex = 0;

	// The keyboard navigation map of visible item indexes, -1 for empty cells
	static int[,] mIndexMap = new int[2, maxItemsPerRow];
	
	/// <summary>
	/// Step between tiles as a multiple of tile size; 1.035 leaves a gap of 3.5% of a tile.
	/// </summary>
	private float itemSpacing = 1.035f;

	void Awake()
	{
		mSelf = this;

		m_MeshRenderer = GetComponent<MeshRenderer>();

		CreateControls();

		// Set the camera
		SetCameraForTag( m_CameraTag );
	}

	public void SetCameraForTag( string camerTag )
	{
		// set the camera
		m_CameraTag = camerTag;
		GameObject cameraGO = !string.IsNullOrEmpty(m_CameraTag) ? GameObject.FindGameObjectWithTag(m_CameraTag) : null;

		if( cameraGO == null )
		{
			// If the tag is empty or matches no object, the first camera is used.
			m_Camera = Camera.allCameras[0];	// default camera
		}
		else
		{
			m_Camera = cameraGO.GetComponent<Camera>();
		}
	}

	void Start()
	{
		// Place the tiles
		UpdateItemPositions();

		
	}

	/// <summary>
	/// Returns false when the selected index is past the last visible tile.
	/// </summary>
	public bool GetItemForSelectedIndex( out AddInsTile item )
	{
		item = null;
		int visibleIndex = 0;
		if( m_AddInsTiles != null )
		{
			for( int i = 0; i < m_WindowItemOrderIndexes.Count; i ++ )
			{
				int tileIndex = (int)m_WindowItemOrderIndexes[i].m_Type;

				// if the type is hidden then skip this type
				if( AddInsWindow.IsTypeHidden( ((AddInsWindow.AddInType)tileIndex) ) )
				{
					continue;
				}

				if( visibleIndex == mSelectedItemIndex )
				{
					item = m_AddInsTiles[tileIndex];
					return true;
				}

				visibleIndex ++;
			}
		}

		return false;
	}
	
	public int GetTotalVisibleItemsCount()
	{
		int count = 0;
		if( m_AddInsTiles != null )
		{
			for( int i = 0; i < m_WindowItemOrderIndexes.Count; i ++ )
			{
				int tileIndex = (int)m_WindowItemOrderIndexes[i].m_Type;
				
				// if the type is hidden then skip this type
				if( AddInsWindow.IsTypeHidden( ((AddInsWindow.AddInType)tileIndex) ) )
				{
					continue;
				}
				
				count ++;
			}
		}

		return count;
	}

	private float GetTotalVisibleItemsHeight()
	{
		float height = 0;

		height += 0.25f;

		return height;
	}

	public void CreateControls()
	{
		// The array is sized by the Length entry, so each real type has a slot; Length itself also
		// serves as the unknown-type result in HandlePurchase.
		m_AddInsTiles = new AddInsTile[(int)AddInsWindow.AddInType.Length];
		for( int i = 0; i < m_AddInsTiles.Length; i ++ )
		{
			// Tiles are created without a parent, so OnEnable and OnDisable have to toggle them.
			m_AddInsTiles[i] = Instantiate( m_AddInsTile_Prefab ) as AddInsTile;
			m_AddInsTiles[i].SetType( (AddInsWindow.AddInType)i );

			// construct the order index
			m_WindowItemOrderIndexes.Add( new AddInsWindow.WindowItemOrderIndex((AddInsWindow.AddInType)i, m_AddInsTiles[i].m_Category, m_AddInsTiles[i].Price, m_AddInsTiles[i].m_Group) );
		}

		// Sort the index now so its in display order
		m_WindowItemOrderIndexes.Sort();

		// Fill the navigation map with the visible items, mark the rest as empty
		int numTiles = mSelf.GetTotalVisibleItemsCount();
		// This relies on mSelf being set in Awake before CreateControls. The map fills row by row:
		// with 7 visible tiles, row 0 holds 0 to 4 and row 1 holds 5, 6, -1, -1, -1. Only the
		// first ten visible indexes get a cell.
		int max = numTiles - 1;
		int mapIndex = 0;
		for( int r = 0; r < mIndexMap.GetLength(0); r ++ )
		{
			for( int c = 0; c < mIndexMap.GetLength(1); c ++ )
			{
				if( mapIndex <= max )
				{
					mIndexMap[r,c] = mapIndex;
					mapIndex ++;
				}
				else
				{
					mIndexMap[r,c] = -1;
				}
			}
		}
	}

	private Vector3 InitialItemPosition
	{
		get{
			Vector3 tileSize = m_AddInsTile_Prefab.m_BackgroundMesh.bounds.size;
			Vector3 result = Vector3.zero;
			result.z = m_MeshRenderer.bounds.center.z - 0.1f;
			// The first tile is inset 0.58 of a tile from the top left of the background, and 0.1
			// in front of its centre.
			result.x = m_MeshRenderer.bounds.min.x + tileSize.x * 0.58f;
			result.y = m_MeshRenderer.bounds.max.y - tileSize.y * 0.58f;
			return result;
		}
	}

	// Set the tile locations
	public void UpdateItemPositions()
	{
		Vector3 itemPosition = InitialItemPosition;

		// Loop through the array of positions
		int	count = 0;
		for( int i = 0; i < m_WindowItemOrderIndexes.Count; i ++ )
		{
			int tileIndex = (int)m_WindowItemOrderIndexes[i].m_Type;

			// if the type is hidden then skip this type
			if( AddInsWindow.IsTypeHidden( ((AddInsWindow.AddInType)tileIndex) ) )
			{
				continue;
			}

			// Set the position
			m_AddInsTiles[tileIndex].m_Transform.position = itemPosition;
			itemPosition.x += m_AddInsTiles[tileIndex].m_BackgroundMesh.bounds.size.x * itemSpacing;

			// Check if we should go to a new line
			count ++;
			// Wraps after 5 visible tiles. With a tile 1 unit wide, x steps by 1.035 and x returns
			// to the start on each new row.
			if( count >= maxItemsPerRow )
			{
				count = 0;

				// Increment and reset for a new row
				itemPosition.y -= m_AddInsTiles[tileIndex].m_BackgroundMesh.bounds.size.y * itemSpacing;
				itemPosition.x = InitialItemPosition.x;
			}
		}

		// Now workout if the items should be shown or hidden
		ToggleItemVisibility();
	}

	/// <summary>
	/// With Amazon, a tile is shown only if its SKU is in the available list, and its price text
	/// comes from that list; a null or empty list hides every tile. Other billing methods hide the
	/// price text. If nothing is shown, the load-failed message appears.
	/// </summary>
	private void ToggleItemVisibility()
	{
		bool hideAllItems = true;
		for( int i = 0; i < m_AddInsTiles.Length; i ++ )
		{
			// if the type is to be hidden then mask the visibility
			bool showItem = !AddInsWindow.IsTypeHidden( ((AddInsWindow.AddInType)i) );

			// If using Amazon then some items that are normally supplied,
			// might not be for sale right now, so hide/show appropriately
			if( AppGlobal.mBillingMethod == AddInsOverlay.BillingMethod.Amazon )
			{
				if( AddInsOverlay.mSelf.m_AvailableItems != null && AddInsOverlay.mSelf.m_AvailableItems.Count > 0 )
				{
					bool found = false;
					foreach( AmazonItem item in AddInsOverlay.mSelf.m_AvailableItems )
					{
						if( item.sku == m_AddInsTiles[i].TypeName )
						{
							found = true;
							m_AddInsTiles[i].m_PriceText.text = item.price;
							break;
						}
					}

					// This item is supposed to be displayed, but doesn't exist, so...
					if( !found )
					{
						showItem = false;
					}
				}
				else
				{
					showItem = false;
				}
			}
			else
			{
				m_AddInsTiles[i].m_PriceText.gameObject.SetActive( false );
			}

			// show the tile
			m_AddInsTiles[i].gameObject.SetActive( showItem );
			if( showItem )
			{
				hideAllItems = false;
			}
		}
		
		// If no items are available then prompt the user
		if( hideAllItems )
		{
			AddInsOverlay.mSelf.ShowLoadFailedMessage();
		}
	}

	/// <summary>
	/// Saved counts load before the layout and visibility pass.
	/// </summary>
	public void Initialize()
	{
		// Mark the count to reflect the values saved
		SharedCode.AddIns.Load();

		// Update the layout now
		UpdateItemPositions();
	}

	public void RefreshCounts()
	{
	}

	/// <summary>
	/// Vertical input swaps between the two rows in the same column and stays put on an empty (-1)
	/// cell; horizontal input wins if both are given, and it wraps. With 7 visible tiles, right
	/// from 6 goes to 0, and down from 3 stays at 3. If neither x nor y is ±1, the selection
	/// becomes 0.
	/// </summary>
	public static void IncrementSelection( int x, int y )
	{
		int numTiles = mSelf.GetTotalVisibleItemsCount();
		int max = numTiles - 1;
		int val = 0;

		int currRow = 0;
		int currCol = 0;

		// Get the current indexes
		for( int r = 0; r < mIndexMap.GetLength(0); r ++ )
		{
			for( int c = 0; c < mIndexMap.GetLength(1); c ++ )
			{
				if( mIndexMap[r,c] == mSelectedItemIndex )
				{
					currRow = r;
					currCol = c;
				}
			}
		}

		if( y == 1 | y == -1 )
		{
			// So swap rows
			if( currRow == 1 )
			{
				currRow = 0;
			}
			else
			{
				currRow = 1;
			}

			if( mIndexMap[currRow,currCol] != -1 )
			{
				val = mIndexMap[currRow,currCol];
			}
			else
			{
				val = mSelectedItemIndex;
			}
		}

		if( x == 1 )
		{
			val = mSelectedItemIndex + 1;
		}
		
		if( x == -1 )
		{
			val = mSelectedItemIndex - 1;
		}
		
		if( val < 0 )
		{
			val = max;
		}
		if( val > max )
		{
			val = 0;
		}
		
		mSelectedItemIndex = val;
	}

	public bool IsMouseInBounds()
	{
		Ray ray = m_Camera.ScreenPointToRay( Input.mousePosition );
		Bounds bounds = GetComponent<Renderer>().bounds;
		return bounds.IntersectRay(ray);
	}

	void Update()
	{
		// Hilight item now using keys
		int index = 0;
		if( m_AddInsTiles != null )
		{
			for( int i = 0; i < m_WindowItemOrderIndexes.Count; i ++ )
			{
				int tileIndex = (int)m_WindowItemOrderIndexes[i].m_Type;

				// if the type is hidden then skip this type
				if( AddInsWindow.IsTypeHidden( (AddInsWindow.AddInType)tileIndex ) )
				{
					continue;
				}

				m_AddInsTiles[tileIndex].ApplySelection( (index == mSelectedItemIndex) );
				index ++;
			}
		}
	}

	// This should be called after a sucessful purchase occured. This can be either after an activation or a consumption event
	public static void HandlePurchase( string productId, int quantity, string transactionId )
	{
		// Test product ids are only logged; nothing is granted or saved.
		if( productId.Contains("android.test") )
		{
			Debug.Log( productId + " purchase succeeded!" );
			return;
		}

		// Inform the leaderboard manager
		SharedCode.AddIns.LogEvent( "HandlePurchase", productId );

		// Get the AddInType that was purchased based on the product Id
		AddInsWindow.AddInType type = AddInsWindowItem.GetTypeForName( productId );

		// GetTypeForName yields Length for an unrecognised id.
		if( type != AddInsWindow.AddInType.Length )
		{
			PurchaseComplete( type, quantity, productId, transactionId );
		}
		else
		{
			// Using wrong product key or received a key that was not expected
			SharedCode.AddIns.LogEvent( "HandlePurchase for \"" + productId + "\"", "Invalid Product ID" );
		}
	}

	// called just after each sku has been successfully consumed and after the product has been granted. This is when the consumable item can be fullfilled
	public static void FullfillConsumable( string productID, string transID )
	{
	}

	public static void PurchaseComplete( AddInsWindow.AddInType type, int quantity, string productId, string transactionId )
	{
		// For a managed type, a dialog is closed only when the count is still 0 before the
		// increment below. Any exception from hiding is swallowed, so the grant and save still
		// happen.
		if( AddInsWindow.GetCategoryForType( type ) == AddInsWindow.AddInCategory.Managed )
		{
			// so now hide the add-in dialog
			// Close the dialog
			try
			{
				// Make sure this is the only time the user buys the item
				if( SharedCode.AddIns.GetPurchasedAddins( type ) == 0 )
				{

					if( AddInPurchaseDialog.mSelf != null && AddInPurchaseDialog.mSelf.gameObject.active )
					{
						AddInPurchaseDialog.mSelf.Hide();
					}
					else if( AddInsSupportDialog.mSelf != null && AddInsSupportDialog.mSelf.gameObject.active )
					{
						AddInsSupportDialog.mSelf.Hide();
					}
				}
			}
			catch
			{
				// Hide dialog crashed!
			}
		}
		else
		{
			FullfillConsumable( productId, transactionId );
		}

		// increment the purchase
		SharedCode.AddIns.IncreaseAddIn( type, quantity );

		// save the data
		SharedCode.AddIns.Save_Permanent();

		// note the event
		SharedCode.AddIns.LogPurchaseSuccess( type );

		// Play the sound
		MusicController.PlayEffect( MusicController.EffectClip.AddInPurchaseComplete, SharedCode.GameOptions.SoundVolume );
		
		// Show an event caption for the item Purchase, but not when using Amazon as Amazon hanldes the purchase report/caption
		if( EventCaption.mSelf != null && AppGlobal.mBillingMethod != AddInsOverlay.BillingMethod.Amazon )
		{
			EventCaption.mSelf.Show( AddInsWindow.GetItemTitle( type ) + " Purchased!", Color.green );
		}

		if( mSelf != null )
		{
			// Refresh the counts for the current selection
			mSelf.RefreshCounts();

			// Update the item status as in use 
			mSelf.m_AddInsTiles[(int)type].UpdateStatus();
		}
	}
	
	void OnEnable()
	{
		// toggle on
		if( m_AddInsTiles != null && m_AddInsTiles.Length > 0 )
		{
			for( int i = 0; i < m_AddInsTiles.Length; i ++ )
			{
				// Reactivates every type that is not hidden, without the Amazon availability check
				// that ToggleItemVisibility makes.
				if( !AddInsWindow.IsTypeHidden( ((AddInsWindow.AddInType)i) ) )
				{
					m_AddInsTiles[i].gameObject.SetActive( true );
				}
			}
		}
	}
	
	void OnDisable()
	{
		// toggle off
		if( m_AddInsTiles != null && m_AddInsTiles.Length > 0 )
		{
			for( int i = 0; i < m_AddInsTiles.Length; i ++ )
			{
				// A tile may already be destroyed by the time this runs.
				if( m_AddInsTiles[i] != null )
					m_AddInsTiles[i].gameObject.SetActive( false );
			}
		}
	}
	
	// when the game is shut down make sure all the sprites are cleaned up
	void OnDestroy()
	{
		m_AddInsTiles = null;
	}
}
