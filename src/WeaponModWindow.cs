using UnityEngine;

/// <summary>
/// The slot of one mod category in one weapon set on the EQUIP tab. Each window registers itself
/// in mWeaponModWindows[set, category]. A slot holds one item type of its category (enhancer slots
/// hold more types through a binder); the equipped counts live in PlayerInfo.m_WeaponModifiers.
/// </summary>
public class WeaponModWindow : MonoBehaviour
{
	public enum ModCategory
	{
		Cannon,
		Missile,
		Enhancer,
		Booster,
		Special,
		Length
	}

	public enum WeaponSet
	{
		Set1,
		Set2,
		Set3,
		Length
	}

	public static WeaponModWindow[,] mWeaponModWindows = new WeaponModWindow[(int)WeaponSet.Length, (int)ModCategory.Length];

	public WeaponSet m_WeaponSet;
	public ModCategory m_ModCategory;
	public WeaponModWindowItem m_Item;
	public ItemCoverOverlay m_ItemCoverOverlay;
	public string m_CameraTag;
	Camera m_Camera;

	void Awake()
	{
		mWeaponModWindows[(int)m_WeaponSet, (int)m_ModCategory] = this;

		if (m_Item == null)
			m_Item = GetComponentInChildren<WeaponModWindowItem>();

		GameObject cameraObject = !string.IsNullOrEmpty(m_CameraTag) ? GameObject.FindGameObjectWithTag(m_CameraTag) : null;
		m_Camera = cameraObject == null ? Camera.allCameras[0] : cameraObject.GetComponent<Camera>();
	}

	public void Initialize()
	{
		m_Item.SetType(m_WeaponSet, m_ModCategory);
		ApplyCounts();
		UpdateItemPositions();
	}

	/// <summary>
	/// The slot of the given set that takes the item type's category.
	/// </summary>
	public static WeaponModWindow GetWindowForType(WeaponSet set, WeaponButton.WeaponType type)
	{
		return mWeaponModWindows[(int)set, (int)WeaponModWindowItem.GetCategoryForType(type)];
	}

	/// <summary>
	/// The binder equipped in the set, or LastEnum when there is none.
	/// </summary>
	public static WeaponButton.WeaponType GetEquippedBinderType(WeaponSet set)
	{
		for (int i = 0; i < (int)WeaponButton.WeaponType.LENGTH; i++)
		{
			if (WeaponModWindowItem.IsTypeBinder((WeaponButton.WeaponType)i) && LevelManager.mPlayerInfo.m_WeaponModifiers[(int)set, i] > 0)
				return (WeaponButton.WeaponType)i;
		}
		return WeaponButton.WeaponType.LastEnum;
	}

	public bool IsMouseInBounds()
	{
		return GetComponent<Renderer>().bounds.IntersectRay(m_Camera.ScreenPointToRay(Input.mousePosition));
	}

	/// <summary>
	/// How many more of the type this window's set can take: the type's stack limit less what is
	/// equipped.
	/// </summary>
	public int CountOpenSlotsForType(WeaponButton.WeaponType type)
	{
		int open = UniversalProjectile.GetMaxQuantity(type) - LevelManager.mPlayerInfo.m_WeaponModifiers[(int)m_WeaponSet, (int)type];
		return open < 0 ? 0 : open;
	}

	/// <summary>
	/// True when the slot already holds another type of its category, which the drop would replace.
	/// </summary>
	public bool NeedsSwap(WeaponButton.WeaponType type)
	{
		WeaponButton.WeaponType equipped;
		bool swap = m_Item.GetDragableType(out equipped) && equipped != type;
		// GetDragableType hides the binder icons; UpdateIcons shows them again.
		m_Item.UpdateIcons();
		return swap;
	}

	public void ShowSwapPrompt(StoreWindowItemDragable source, int dropCount)
	{
		WeaponButton.WeaponType equipped;
		m_Item.GetDragableType(out equipped);
		ConfirmationPrompt.mSelf.Show("Replace " + StoreWindow.GetItemTitle(equipped) + "\nwith " + StoreWindow.GetItemTitle(source.m_WeaponType) + "?", new object[] { this, source, dropCount }, "WeaponModWindow");
	}

	/// <summary>
	/// Empties the slot for the item being dropped: every other type of this category equipped in
	/// the set, bound enhancers included, goes back to the inventory.
	/// </summary>
	public void SwapModWindowItems(StoreWindowItemDragable source, int dropCount)
	{
		for (int i = 0; i < (int)WeaponButton.WeaponType.LENGTH; i++)
		{
			WeaponButton.WeaponType type = (WeaponButton.WeaponType)i;
			if (type != source.m_WeaponType && WeaponModWindowItem.GetCategoryForType(type) == m_ModCategory)
			{
				LevelManager.mPlayerInfo.m_WeaponItems[i] += LevelManager.mPlayerInfo.m_WeaponModifiers[(int)m_WeaponSet, i];
				LevelManager.mPlayerInfo.m_WeaponModifiers[(int)m_WeaponSet, i] = 0;
			}
		}
		ApplyCounts();
	}

	public void StartDrag(WeaponButton.WeaponType type)
	{
		// No drag starts while the quantity slider or help dialog is open.
		if (QuantitySlider.mSelf.gameObject.activeSelf || HelpDialog.mSelf.gameObject.activeSelf)
			return;

		if (!StoreWindowItemDragable.IsDragging)
		{
			m_ItemCoverOverlay.m_DragableIcon.StartDraggingModItem(type, this);
			m_Item.ToggleRenderers(false);
			StoreWindow.mStoreWindows[(int)StoreWindow.WindowAction.Equip].ToggleTargetHilite(true);
		}
	}

	public void ApplyCounts()
	{
		m_Item.UpdateIcons();
		m_Item.SetCount();
	}

	/// <summary>
	/// Puts the slot's icon back in the middle of the window, shown again after a drag.
	/// </summary>
	public void UpdateItemPositions()
	{
		Vector3 position = GetComponent<Renderer>().bounds.center;
		position.z = m_Item.m_Transform.position.z;
		m_Item.m_Transform.position = position;

		m_Item.ToggleRenderers(true);
		ApplyCounts();
	}
}
