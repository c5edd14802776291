using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A scrolling list of weapon items: the shop (Buy), the ship's inventory (Sell) or the equipable
/// items (Equip). Each window registers itself in mStoreWindows under its action, so index 0 is the
/// shop, 1 the inventory and 2 the equip list. Items are dragged out of a window with the shared
/// drag icon of the window's ItemCoverOverlay.
/// </summary>
public class StoreWindow : MonoBehaviour
{
	public enum WindowAction
	{
		Buy,
		Sell,
		Equip
	}

	/// <summary>
	/// The shop filters, in the order of the filter check boxes.
	/// </summary>
	public enum StoreItemSubCategory
	{
		Single_Use,
		Weapon_Upgrade,
		Enhancer,
		Booster,
		Special
	}

	/// <summary>
	/// A buy or sale made in this window that can still be taken back.
	/// </summary>
	class Transaction
	{
		public WeaponButton.WeaponType m_Type;
		public int m_Items;
		public int m_Gold;

		public Transaction(WeaponButton.WeaponType type, int items, int gold)
		{
			m_Type = type;
			m_Items = items;
			m_Gold = gold;
		}
	}

	public static StoreWindow[] mStoreWindows = new StoreWindow[3];

	public WindowAction m_WindowAction;
	public StoreWindowItem m_ItemPrefab;
	[HideInInspector]
	public StoreWindowItem[] m_Items;
	[HideInInspector]
	public ScrollBar m_ScrollBar;
	public ItemCoverOverlay m_ItemCoverOverlay;
	public AnimateVisibility m_TargetHilite;
	public string m_CameraTag;
	Camera m_Camera;

	Bounds m_Bounds;
	Vector3 m_ScrollPosition;

	List<Transaction> m_PendingTransactions = new List<Transaction>();

	void Awake()
	{
		mStoreWindows[(int)m_WindowAction] = this;

		m_ScrollBar = GetComponentInChildren<ScrollBar>();
		m_ScrollBar.OnScroll += new ScrollBar.OnScroll_EventHandler(m_ScrollBar_OnScroll);
		m_ScrollBar.OnNext += new ScrollBar.OnNext_EventHandler(m_ScrollBar_OnNext);

		SetCameraForTag(m_CameraTag);
	}

	public void SetCameraForTag(string camerTag)
	{
		m_CameraTag = camerTag;
		GameObject cameraObject = !string.IsNullOrEmpty(m_CameraTag) ? GameObject.FindGameObjectWithTag(m_CameraTag) : null;
		if (cameraObject == null)
			m_Camera = Camera.allCameras[0];
		else
			m_Camera = cameraObject.GetComponent<Camera>();
	}

	void m_ScrollBar_OnNext(ScrollBar sender, bool up)
	{
		if (up)
			sender.IncrementUp(GetTotalVisibleItemsCount());
		else
			sender.IncrementDown(GetTotalVisibleItemsCount());
	}

	void m_ScrollBar_OnScroll(ScrollBar sender, ScrollBarButton button, float scrollPercentage)
	{
		m_ScrollPosition.y = GetTotalVisibleItemsHeight() * scrollPercentage;
		UpdateItemPositions();
	}

	/// <summary>
	/// One row per weapon type, indexed by the type's value, made the first time the window opens.
	/// </summary>
	void CreateControls()
	{
		if (m_Items != null)
			return;

		m_Bounds = GetComponent<Renderer>().bounds;
		m_Items = new StoreWindowItem[(int)WeaponButton.WeaponType.LENGTH];
		for (int i = 0; i < m_Items.Length; i++)
		{
			m_Items[i] = Instantiate(m_ItemPrefab) as StoreWindowItem;
			m_Items[i].transform.parent = transform;
		}
	}

	public void Initialize()
	{
		CreateControls();
		m_ScrollBar.Initialize();
		m_PendingTransactions.Clear();
		ToggleTargetHilite(false);
		UpdateCounts();
	}

	/// <summary>
	/// Sets every row's type, price and count: the shop has every item in unlimited stock, the
	/// inventory what the player owns, the equip list what the player owns that a slot takes.
	/// </summary>
	void UpdateCounts()
	{
		for (int i = 0; i < m_Items.Length; i++)
		{
			WeaponButton.WeaponType type = (WeaponButton.WeaponType)i;
			m_Items[i].SetType(type, m_WindowAction);

			switch (m_WindowAction)
			{
				case WindowAction.Buy:
					m_Items[i].SetCount(-1);
					break;
				case WindowAction.Sell:
					m_Items[i].SetCount(LevelManager.mPlayerInfo.m_WeaponItems[i]);
					break;
				case WindowAction.Equip:
					m_Items[i].SetCount(WeaponModWindowItem.GetCategoryForType(type) == WeaponModWindow.ModCategory.Length ? 0 : LevelManager.mPlayerInfo.m_WeaponItems[i]);
					break;
			}
		}

		ApplyFilters();
	}

	bool IsItemVisible(int index)
	{
		if (m_Items[index].m_Quantity == 0)
			return false;

		// The shop filters apply to the shop and the inventory; the equip list shows everything.
		if (m_WindowAction != WindowAction.Equip && InventoryOverlay.mSelf != null)
			return InventoryOverlay.mSelf.GetFilterEnabled(StoreWindowItem.GetSubCategoryForType(m_Items[index].m_Type));

		return true;
	}

	public void ApplyFilters()
	{
		if (m_Items == null)
			return;

		float percentage = m_ScrollBar.CurrentPercentage;
		UpdateItemPositions();
		m_ScrollBar.SetPositionForPercentage(float.IsNaN(percentage) ? 0 : percentage);
	}

	int GetTotalVisibleItemsCount()
	{
		int count = 0;
		for (int i = 0; i < m_Items.Length; i++)
		{
			if (IsItemVisible(i))
				count++;
		}
		return count;
	}

	float GetTotalVisibleItemsHeight()
	{
		float amount = GetTotalVisibleItemsCount() * m_ItemPrefab.m_BackgroundMesh.bounds.size.y - m_Bounds.size.y * 0.96f;
		return amount < 0 ? 0 : amount;
	}

	/// <summary>
	/// Stacks the visible rows from the top, moved by the scroll position; a row is drawn only
	/// while it lies inside the window's cover.
	/// </summary>
	void UpdateItemPositions()
	{
		Vector3 position = transform.position;
		position.z -= 0.05f;
		position.y = m_Bounds.max.y - m_ItemPrefab.m_BackgroundMesh.bounds.size.y * 0.6f + m_ScrollPosition.y;

		Bounds cover = m_ItemCoverOverlay.GetComponent<Renderer>().bounds;

		for (int i = 0; i < m_Items.Length; i++)
		{
			bool show = IsItemVisible(i);
			if (show)
			{
				m_Items[i].m_Transform.position = position;
				position.y -= m_Items[i].m_BackgroundMesh.bounds.size.y;

				show = m_Items[i].m_BackgroundMesh.bounds.min.y >= cover.min.y && m_Items[i].m_BackgroundMesh.bounds.max.y <= cover.max.y;
			}
			m_Items[i].ToggleRenderers(show);
		}
	}

	/// <summary>
	/// The type's name with spaces; of the names sharing a value, the one with a category prefix.
	/// </summary>
	public static string GetItemTitle(WeaponButton.WeaponType type)
	{
		foreach (string name in System.Enum.GetNames(typeof(WeaponButton.WeaponType)))
		{
			if (name.Contains("_") && (WeaponButton.WeaponType)System.Enum.Parse(typeof(WeaponButton.WeaponType), name) == type)
				return name.Replace("_", " ");
		}
		return type.ToString();
	}

	public bool IsMouseInBounds()
	{
		return GetComponent<Renderer>().bounds.IntersectRay(m_Camera.ScreenPointToRay(Input.mousePosition));
	}

	public void ToggleTargetHilite(bool show)
	{
		if (m_TargetHilite != null)
		{
			m_TargetHilite.GetComponent<Renderer>().enabled = false;
			m_TargetHilite.enabled = show;
		}
	}

	/// <summary>
	/// Records a buy (items in, gold out) or a sale (items out, gold in) made from this window.
	/// </summary>
	public void AddPendingTransaction(WeaponButton.WeaponType type, int items, int gold)
	{
		m_PendingTransactions.Add(new Transaction(type, items, gold));
	}

	/// <summary>
	/// Keeps the buys and sales made so far; they can no longer be taken back.
	/// </summary>
	public void ClearPendingTransactions()
	{
		m_PendingTransactions.Clear();
	}

	/// <summary>
	/// Takes back the buys and sales made since the last clear: items and gold return as they were.
	/// </summary>
	public void RevertPendingTransactions()
	{
		for (int i = m_PendingTransactions.Count - 1; i >= 0; i--)
		{
			Transaction t = m_PendingTransactions[i];
			LevelManager.mPlayerInfo.m_WeaponItems[(int)t.m_Type] -= t.m_Items;
			LevelManager.mPlayerInfo.m_Gold -= t.m_Gold;
			LevelManager.mPlayerInfo.m_UnappliedGold -= t.m_Gold;
		}
		m_PendingTransactions.Clear();

		RefreshAll();
		InventoryHUD_BG.UpdateGoldCaption();
	}

	/// <summary>
	/// Recounts every open store window after items moved.
	/// </summary>
	public static void RefreshAll()
	{
		foreach (StoreWindow window in mStoreWindows)
		{
			if (window != null && window.m_Items != null)
				window.UpdateCounts();
		}
	}

	void Update()
	{
		// A press on a row starts dragging that item, unless the quantity slider or help dialog is
		// open or a drag is running.
		if (Input.GetMouseButtonDown(0) && !StoreWindowItemDragable.IsDragging && m_Items != null
			&& !QuantitySlider.mSelf.gameObject.activeSelf && !HelpDialog.mSelf.gameObject.activeSelf)
		{
			for (int i = 0; i < m_Items.Length; i++)
			{
				if (IsItemVisible(i) && m_Items[i].IsMouseInBounds(m_Camera))
				{
					m_ItemCoverOverlay.m_DragableIcon.StartDragging(this, m_Items[i].m_Type, m_Items[i].m_Price);

					switch (m_WindowAction)
					{
						case WindowAction.Buy:
							mStoreWindows[(int)WindowAction.Sell].ToggleTargetHilite(true);
							break;
						case WindowAction.Sell:
							mStoreWindows[(int)WindowAction.Buy].ToggleTargetHilite(true);
							break;
						case WindowAction.Equip:
							if (CompoundEnhancerWindow.IsAnyActive)
								CompoundEnhancerWindow.ActiveWindow.HiliteAvailableSlots(m_Items[i].m_Type);
							break;
					}
					break;
				}
			}
		}
	}
}
