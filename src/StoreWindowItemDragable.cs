using UnityEngine;

/// <summary>
/// The icon that follows the pointer while an item is dragged out of a store window or a weapon
/// set slot. On release it raises OnMouseUp; ItemCoverOverlay then asks the quantity and
/// CompleteDrop moves the gold and items.
/// </summary>
public class StoreWindowItemDragable : MonoBehaviour
{
	public delegate void OnMouseUp_EventHandler(StoreWindowItemDragable sender);
	public event OnMouseUp_EventHandler OnMouseUp;

	/// <summary>
	/// The StoreWindow or WeaponModWindow the item was taken from.
	/// </summary>
	[HideInInspector]
	public object m_SourceWindow;
	[HideInInspector]
	public WeaponButton.WeaponType m_WeaponType;
	[HideInInspector]
	public int m_Price;
	[HideInInspector]
	public bool m_Dragging;

	public MeshRenderer m_Icon;
	AtlasSprite m_IconAtlasSprite;

	public AudioClip m_Audio_Pickup;
	public AudioClip m_Audio_Drop;
	public AudioClip m_Audio_Error;

	public string m_CameraTag;
	Camera m_Camera;

	// The weapon set window an equip drop goes to while the swap prompt is open.
	WeaponModWindow m_DropWindow;

	static StoreWindowItemDragable mDragging;

	public static bool IsDragging
	{
		get
		{
			return mDragging != null;
		}
	}

	void Awake()
	{
		m_IconAtlasSprite = m_Icon.GetComponent<AtlasSprite>();
		m_Icon.enabled = false;

		GameObject cameraObject = !string.IsNullOrEmpty(m_CameraTag) ? GameObject.FindGameObjectWithTag(m_CameraTag) : null;
		m_Camera = cameraObject == null ? Camera.allCameras[0] : cameraObject.GetComponent<Camera>();
	}

	void OnDestroy()
	{
		if (mDragging == this)
			mDragging = null;
	}

	public void StartDragging(object sourceWindow, WeaponButton.WeaponType type, int price)
	{
		m_SourceWindow = sourceWindow;
		m_WeaponType = type;
		m_Price = price;
		m_Dragging = true;
		mDragging = this;

		m_IconAtlasSprite.ApplyMesh(Atlas_WeaponIcons.GetSpriteNameString(WeaponButton.GetSpriteNameEnumForType(type)));
		m_Icon.enabled = true;
		FollowPointer();
		PlayClip(m_Audio_Pickup);
	}

	/// <summary>
	/// Drags an equipped item out of a weapon set; the set's slot hides its icon meanwhile.
	/// </summary>
	public void StartDraggingModItem(WeaponButton.WeaponType type, WeaponModWindow sourceWindow)
	{
		StartDragging(sourceWindow, type, 0);
	}

	void FollowPointer()
	{
		Vector3 position = m_Camera.WorldToScreenPoint(transform.position);
		position.x = Input.mousePosition.x;
		position.y = Input.mousePosition.y;
		transform.position = m_Camera.ScreenToWorldPoint(position);
	}

	void Update()
	{
		if (!m_Dragging)
			return;

		if (Input.GetMouseButton(0))
		{
			FollowPointer();
			return;
		}

		m_Dragging = false;
		mDragging = null;
		m_Icon.enabled = false;

		foreach (StoreWindow window in StoreWindow.mStoreWindows)
		{
			if (window != null)
				window.ToggleTargetHilite(false);
		}
		if (CompoundEnhancerWindow.IsAnyActive)
			CompoundEnhancerWindow.ActiveWindow.HideTargetHitlite();

		if (OnMouseUp != null)
			OnMouseUp(this);
	}

	/// <summary>
	/// Completes the drop on dropTarget with the quantity chosen: a buy or sale between the shop and
	/// the inventory, an equip into a weapon set or binder, a remove from a set, or a move between
	/// sets.
	/// </summary>
	public void CompleteDrop(object dropTarget, int dropCount)
	{
		SharedCode.PlayerInfo info = LevelManager.mPlayerInfo;

		if (m_SourceWindow is StoreWindow)
		{
			StoreWindow source = m_SourceWindow as StoreWindow;

			switch (source.m_WindowAction)
			{
				case StoreWindow.WindowAction.Buy:
					int cost = m_Price * dropCount;
					if (cost > info.m_Gold)
					{
						EventCaption.mSelf.Show("NOT ENOUGH GOLD", Color.red);
						Audio_PlayError();
						return;
					}

					info.m_Gold -= cost;
					info.m_UnappliedGold -= cost;
					info.m_WeaponItems[(int)m_WeaponType] += dropCount;
					source.AddPendingTransaction(m_WeaponType, dropCount, -cost);
					break;

				case StoreWindow.WindowAction.Sell:
					int amount = m_Price * dropCount;
					info.m_Gold += amount;
					info.m_UnappliedGold += amount;
					info.m_WeaponItems[(int)m_WeaponType] -= dropCount;
					source.AddPendingTransaction(m_WeaponType, -dropCount, amount);
					break;

				case StoreWindow.WindowAction.Equip:
					if (dropTarget is CompoundEnhancerWindow)
					{
						if (!((CompoundEnhancerWindow)dropTarget).IncrementEnhancer(m_WeaponType, dropCount))
							return;

						info.m_WeaponItems[(int)m_WeaponType] -= dropCount;
						break;
					}

					// The item goes to its own category's slot of the set it was dropped on.
					m_DropWindow = WeaponModWindow.GetWindowForType(((WeaponModWindow)dropTarget).m_WeaponSet, m_WeaponType);
					if (m_DropWindow.NeedsSwap(m_WeaponType))
					{
						m_DropWindow.ShowSwapPrompt(this, dropCount);
						return;
					}

					DropComplete_DropFromEquipWindow(dropCount);
					return;
			}

			InventoryHUD_BG.UpdateGoldCaption();
		}
		else if (m_SourceWindow is WeaponModWindow)
		{
			WeaponModWindow source = m_SourceWindow as WeaponModWindow;

			if (dropTarget is StoreWindow)
			{
				// Removing puts the items back in the inventory.
				info.m_WeaponModifiers[(int)source.m_WeaponSet, (int)m_WeaponType] -= dropCount;
				info.m_WeaponItems[(int)m_WeaponType] += dropCount;
				WeaponModWindow.GetWindowForType(source.m_WeaponSet, m_WeaponType).ApplyCounts();
			}
			else
			{
				WeaponModWindow target = WeaponModWindow.GetWindowForType(((WeaponModWindow)dropTarget).m_WeaponSet, m_WeaponType);
				if (target.NeedsSwap(m_WeaponType))
				{
					target.ShowSwapPrompt(this, dropCount);
					return;
				}

				DropComplete_DropBetweenModWindows(dropCount, target);
				return;
			}
		}

		PlayClip(m_Audio_Drop);
		StoreWindow.RefreshAll();
	}

	/// <summary>
	/// Equips dropCount items from the inventory into the set the equip drop went to.
	/// </summary>
	public void DropComplete_DropFromEquipWindow(int dropCount)
	{
		WeaponModWindow target = WeaponModWindow.GetWindowForType(m_DropWindow.m_WeaponSet, m_WeaponType);

		LevelManager.mPlayerInfo.m_WeaponModifiers[(int)target.m_WeaponSet, (int)m_WeaponType] += dropCount;
		LevelManager.mPlayerInfo.m_WeaponItems[(int)m_WeaponType] -= dropCount;

		target.ApplyCounts();
		target.UpdateItemPositions();
		PlayClip(m_Audio_Drop);
		StoreWindow.RefreshAll();
	}

	/// <summary>
	/// Moves dropCount equipped items from the set they were dragged from to the target's set.
	/// </summary>
	public void DropComplete_DropBetweenModWindows(int dropCount, WeaponModWindow target)
	{
		WeaponModWindow source = m_SourceWindow as WeaponModWindow;
		target = WeaponModWindow.GetWindowForType(target.m_WeaponSet, m_WeaponType);

		LevelManager.mPlayerInfo.m_WeaponModifiers[(int)source.m_WeaponSet, (int)m_WeaponType] -= dropCount;
		LevelManager.mPlayerInfo.m_WeaponModifiers[(int)target.m_WeaponSet, (int)m_WeaponType] += dropCount;

		WeaponModWindow.GetWindowForType(source.m_WeaponSet, m_WeaponType).ApplyCounts();
		source.UpdateItemPositions();
		target.ApplyCounts();
		target.UpdateItemPositions();
		PlayClip(m_Audio_Drop);
		StoreWindow.RefreshAll();
	}

	public void Audio_PlayError()
	{
		PlayClip(m_Audio_Error);
	}

	void PlayClip(AudioClip clip)
	{
		if (clip != null && SharedCode.GameOptions.mSoundOn)
			AudioSource.PlayClipAtPoint(clip, transform.position, SharedCode.GameOptions.SoundVolume);
	}
}
