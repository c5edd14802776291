/*
 * Runs the compound-enhancer binder panels: one window per BinderType registers itself in a static
 * array, and static helpers hide, query or fetch those windows. Show binds a window to a
 * WeaponModWindow, rebuilds m_Quantities from the player's modifier counts for that window's
 * weapon set, and caps stacks by how many of the binder item the player holds. IncrementEnhancer
 * writes count changes straight into LevelManager.mPlayerInfo, then resyncs the list and redraws
 * the icon slots. Slot i on screen shows the i-th entry of m_Quantities, and a mouse press on a
 * filled slot starts dragging that enhancer out. Closing pushes the counts back through the target
 * window.
 */
using UnityEngine;
using System.Collections.Generic;

public class CompoundEnhancerWindow : MonoBehaviour
{
    /// <summary>
    /// Picks this window's slot in mCompoundEnhancerWindows and, through MaxTypes, how many
    /// distinct enhancer types it holds.
    /// </summary>
    public BinderType m_BinderType;

	public Clickable3DObject m_CloseButton;
	public MeshRenderer[] m_CompoundIconMeshes;
	/// <summary>
	/// Parallel to m_CompoundIconMeshes: entry i of these three arrays belongs to icon i, filled in
	/// Awake.
	/// </summary>
	AtlasSprite[] m_CompoundIconMeshAtlasSprites;
	TextMesh[] m_CompoundTextMeshes;
	AnimateVisibility[] m_TargetHiliteBorders;
	public GameObject m_ModifierSetParent;

	public enum BinderType
	{
		Dual,
		Tri,
		Quad,
		Quint,
		
		/// <summary>
		/// Length is a count, not a binder; it sizes the registry and maps to 0 types in MaxTypes.
		/// </summary>
		Length
	}

	/// <summary>
	/// Indexed by (int)BinderType; Awake fills it, and a later window with the same binder type
	/// replaces the earlier one.
	/// </summary>
	public static CompoundEnhancerWindow[] mCompoundEnhancerWindows = new CompoundEnhancerWindow[(int)BinderType.Length];
    /// <summary>
    /// Pairs an enhancer type with its count; the list order of these entries is the on-screen slot
    /// order.
    /// </summary>
    class ItemQuantity
    {
        public WeaponButton.WeaponType m_type;
        public int m_Quantity;
       public ItemQuantity(int qty, WeaponButton.WeaponType type)
	    {
            m_Quantity = qty;
           m_type = type;
	    }
    }

	/// <summary>
	/// Stack cap, set in Show to how many of this binder item the player holds in the target weapon
	/// set.
	/// </summary>
	int m_MaxQuantity;

    [HideInInspector]
    public WeaponModWindow m_TargetWindow;
	StoreWindowItemDragable m_Sender;


	void Awake()
	{

        // OnDestroy nulls the shared array, so the next window to wake rebuilds it empty.
        if (mCompoundEnhancerWindows == null)
        {
            mCompoundEnhancerWindows = new CompoundEnhancerWindow[(int)BinderType.Length];
        }

        mCompoundEnhancerWindows[(int)m_BinderType] = this;

        m_CloseButton.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_CloseButton_OnMouseUp);
        m_CompoundTextMeshes = new TextMesh[m_CompoundIconMeshes.Length];
        m_TargetHiliteBorders = new AnimateVisibility[m_CompoundIconMeshes.Length];
        m_CompoundIconMeshAtlasSprites = new AtlasSprite[m_CompoundIconMeshes.Length];
        // Child text, highlight and sprite are looked up once here so later updates can index them
        // by slot.
        for (int i = 0; i < m_CompoundIconMeshes.Length; i++)
        {
            m_CompoundTextMeshes[i] = m_CompoundIconMeshes[i].GetComponentInChildren<TextMesh>();
            m_TargetHiliteBorders[i] = m_CompoundIconMeshes[i].GetComponentInChildren<AnimateVisibility>();
            m_CompoundIconMeshAtlasSprites[i] = m_CompoundIconMeshes[i].GetComponent<AtlasSprite>();
        }

        // Applies the inspector tag; until a camera is assigned IsMouseInBounds_Icon cannot cast
        // rays.
        SetCameraForTag(m_CameraTag);
	}

    public void SetCameraForTag(string camerTag)
    {
        m_CameraTag = camerTag;

        // An empty tag, or one matching no object, falls back to the first camera in
        // Camera.allCameras.
        GameObject theCamera = string.IsNullOrEmpty(m_CameraTag) ? null : GameObject.FindGameObjectWithTag(m_CameraTag);
        if (theCamera == null)
        {
            m_Camera = Camera.allCameras[0];
        }
        else
        {
            m_Camera = theCamera.GetComponent<Camera>();
        }


    }
	void OnDestroy()
	{
        // Clears the whole registry, not only this window's entry.
        mCompoundEnhancerWindows = null;
	}

	public AudioClip m_OpenBinderSound;
	public AudioClip m_CloseBinderSound;
	public AudioClip m_ItemAddedSound;
	public AudioClip m_ErrorSound;

	public ItemCoverOverlay m_ItemCoverOverlay;

    /// <summary>
    /// Each sound helper plays only when its clip is assigned and sound is on, at this window's
    /// position with the shared volume.
    /// </summary>
    public void AudioClip_OpenBinder()
    {
		if (m_OpenBinderSound != null && SharedCode.GameOptions.mSoundOn)
		{
			AudioSource.PlayClipAtPoint(m_OpenBinderSound, this.transform.position, SharedCode.GameOptions.SoundVolume);
		}
    }
	public void AudioClip_CloseBinder()
	{
		if (m_CloseBinderSound != null && SharedCode.GameOptions.mSoundOn)
		{
			AudioSource.PlayClipAtPoint(m_CloseBinderSound, this.transform.position, SharedCode.GameOptions.SoundVolume);
		}
	}
	public void AudioClip_ItemAdded()
	{
		if (m_ItemAddedSound != null && SharedCode.GameOptions.mSoundOn)
		{
			AudioSource.PlayClipAtPoint(m_ItemAddedSound, this.transform.position, SharedCode.GameOptions.SoundVolume);
		}
	}
	public void AudioClip_Error()
	{
		if (m_ErrorSound != null && SharedCode.GameOptions.mSoundOn)
		{
			AudioSource.PlayClipAtPoint(m_ErrorSound, this.transform.position, SharedCode.GameOptions.SoundVolume);
		}
	}

    public static void HideAll()
    {
        // Entries are used without a null check, so every binder type needs a registered window
        // before HideAll, IsAnyActive, ActiveWindow or HideTargetHitlite_All run.
        foreach (CompoundEnhancerWindow window in mCompoundEnhancerWindows)
        {
            window.Hide();
        }
    }

	public static bool IsAnyActive
	{
		get
		{
			foreach (CompoundEnhancerWindow window in mCompoundEnhancerWindows)
			{
				if (window.gameObject.active)
				{
					return true;
				}

			}

			return false;
		}

	}

    public static CompoundEnhancerWindow ActiveWindow
    {
        get
        {
			// Returns the first active window in BinderType order, or null when none is shown.
			foreach (CompoundEnhancerWindow window in mCompoundEnhancerWindows)
			{
				if (window.gameObject.active)
				{
					return window;
				}
				
			}
			
			return null;
        }

    }

	public static CompoundEnhancerWindow GetWindowForType(BinderType type)
	{
		return mCompoundEnhancerWindows[(int)type];
	}

    /// <summary>
    /// After hiding, the target window applies the edited counts and then re-lays out its items.
    /// </summary>
    void m_CloseButton_OnMouseUp(object sender, int fingerID)
    {
        Hide();
		AudioClip_CloseBinder();
        m_TargetWindow.ApplyCounts();
        m_TargetWindow.UpdateItemPositions();
    }

    void Start()
    {
		HideTargetHitlite();
    }

    public void ToggleTargetHilite(int index, bool show)
    {
        if (m_TargetHiliteBorders[index] != null)
        {
            // The renderer is switched off every time; show only decides whether the
            // AnimateVisibility component is enabled.
            m_TargetHiliteBorders[index].GetComponent<Renderer>().enabled = false;
            m_TargetHiliteBorders[index].enabled = show;
        }
    }

    public void HideTargetHitlite()
    {
        for (int i = 0; i < m_CompoundIconMeshes.Length; i++)
        {
            ToggleTargetHilite(i, false);
        }
    }

    public static void HideTargetHitlite_All()
    {
        foreach (CompoundEnhancerWindow window in mCompoundEnhancerWindows)
        {
            window.HideTargetHitlite();
        }
    }

    void Update()
    {
        // Only the first icon whose bounds the ray hits is handled; an empty slot under the cursor
        // ends the search without starting a drag.
        if (Input.GetMouseButtonDown(0))
        {
            for (int i = 0; i < m_CompoundIconMeshes.Length; i++)
            {
                if (IsMouseInBounds_Icon(i))
                {
                    WeaponButton.WeaponType outType;
                    int outQuantity = 0;
                    if (GetCompoundDetails(i, out outType, out outQuantity))
                    {
                        StartDrag(outType, outQuantity);
                    }

                    break;
                }

            }
        }

    }

    public void UpdateQuantities()
    {
        // Walks every weapon type index in the modifier table but keeps only enhancer-category
        // types that are not binders. Positive counts update or append an entry; a count of zero
        // or less removes it, shifting later slots down by one. Example: entries [A, B, C] with B
        // dropping to 0 become [A, C], so C moves from slot 2 to slot 1.
        for (int i = 0; i < LevelManager.mPlayerInfo.m_WeaponModifiers.GetLength(1); i++)
        {
            WeaponButton.WeaponType type = (WeaponButton.WeaponType)i;

            if (WeaponModWindowItem.IsTypeBinder(type) == false
                && WeaponModWindowItem.GetCategoryForType(type) == WeaponModWindow.ModCategory.Enhancer)
            {
                ItemQuantity quantity = GetQuantity(type);

                if (LevelManager.mPlayerInfo.m_WeaponModifiers[(int)m_TargetWindow.m_WeaponSet, i] > 0)
                {
                    if (quantity != null)
                    {
                        quantity.m_Quantity = LevelManager.mPlayerInfo.m_WeaponModifiers[(int)m_TargetWindow.m_WeaponSet, i];
                    }
                    else
                    {
                        m_Quantities.Add(new ItemQuantity(LevelManager.mPlayerInfo.m_WeaponModifiers[(int)m_TargetWindow.m_WeaponSet, i], type));
                    }
                }
                else
                {
                    if (quantity != null)
                    {
                        m_Quantities.Remove(quantity);
                    }
                }
            }

        }
        
    }

	List<ItemQuantity> m_Quantities = new List<ItemQuantity>();

    public void Show(WeaponModWindow targetWindow, StoreWindowItemDragable sender)
    {
	    // The target window must be set first, because UpdateQuantities and the cap below both
	    // index the modifier table by its weapon set.
	    m_TargetWindow = targetWindow;
		AudioClip_OpenBinder();
        UpdateQuantities();

        m_Sender = sender;
		

        m_MaxQuantity = LevelManager.mPlayerInfo.m_WeaponModifiers[(int)m_TargetWindow.m_WeaponSet, (int)GetWeaponTypeForBindType(m_BinderType)];

        // While open, the inventory Done button is disabled and the modifier set is hidden; Hide
        // restores both.
        InventoryHUD_BG.mSelf.m_Done.enabled = false;
        this.gameObject.SetActive(true);
		m_ModifierSetParent.SetActive(false);



		HideTargetHitlite();
        UpdateCompoundIcons();
    }

    public static WeaponButton.WeaponType GetWeaponTypeForBindType(BinderType type)
    {
        switch (type)
        {
            case BinderType.Dual:
                return WeaponButton.WeaponType.Enhancer_Compound_Double;
            case BinderType.Tri:
                return WeaponButton.WeaponType.Enhancer_Compound_Tri;
            case BinderType.Quad:
                return WeaponButton.WeaponType.Enhancer_Compound_Quad;
            case BinderType.Quint:
                return WeaponButton.WeaponType.Enhancer_Compound_Quint;
            // Any other value, including Length, falls back to the double compound.
            default:
                return WeaponButton.WeaponType.Enhancer_Compound_Double;
        }
    }

    public WeaponButton.WeaponType WeaponType
    {
        get
        {
            return GetWeaponTypeForBindType(m_BinderType);
        }
    }
    
    public static BinderType GetBindTypeWeaponType(WeaponButton.WeaponType type)
    {
        switch (type)
        {
            case WeaponButton.WeaponType.Enhancer_Compound_Double:
                return BinderType.Dual;
            case WeaponButton.WeaponType.Enhancer_Compound_Tri:
                return BinderType.Tri;
            case WeaponButton.WeaponType.Enhancer_Compound_Quad:
                return BinderType.Quad;
            case WeaponButton.WeaponType.Enhancer_Compound_Quint:
                return BinderType.Quint;
            // Non-compound weapon types also map to Dual.
            default:
                return BinderType.Dual;
        }
    }

    /// <summary>
    /// Number of distinct enhancer types the binder can hold, which IncrementEnhancer enforces.
    /// </summary>
    public int MaxTypes
    {
        get
        {
            switch (m_BinderType)
            {
                case BinderType.Dual:
                    return 2;
                case BinderType.Tri:
                    return 3;
                case BinderType.Quad:
                    return 4;
                case BinderType.Quint:
                    return 5;
                default:
                    return 0;
            }
        }
    }

    public bool IncrementEnhancer(WeaponButton.WeaponType type, int dropCount)
    {
		// A binder already holding MaxTypes distinct types refuses a new type, but removals
		// (dropCount of zero or less) and more of an existing type pass through.
		if (m_Quantities.Count == MaxTypes && GetQuantity(type) == null && dropCount > 0)
		{
			AudioClip_Error();
			EventCaption.mSelf.Show("BINDER IS FULL, REMOVE ITEMS TO CHANGE TYPE", Color.red);
			return false;
		}

        bool added = false;

        int currentCount = 0;

        // dropCount may be negative to take items out. Example: cap 4 and current 3 with dropCount
        // 2 gives 5, over the cap, so the stack limit error shows and nothing changes.
        currentCount = LevelManager.mPlayerInfo.m_WeaponModifiers[(int)m_TargetWindow.m_WeaponSet, (int)type] + dropCount;

        if (m_MaxQuantity >= currentCount && UniversalProjectile.GetMaxQuantity(type) >= currentCount)
        {
            added = true;
            LevelManager.mPlayerInfo.m_WeaponModifiers[(int)m_TargetWindow.m_WeaponSet, (int)type] += dropCount;

            // A removal larger than the stack, such as -5 from 3, passes the cap checks and is
            // clamped here to 0; UpdateQuantities then drops the type from the list.
            if (LevelManager.mPlayerInfo.m_WeaponModifiers[(int)m_TargetWindow.m_WeaponSet, (int)type] < 0)
            {
                LevelManager.mPlayerInfo.m_WeaponModifiers[(int)m_TargetWindow.m_WeaponSet, (int)type] = 0;
            }

            UpdateQuantities();
        }
        else
        {
			AudioClip_Error();
			EventCaption.mSelf.Show("STACK LIMIT REACHED", Color.red);
        }

        // Icons are redrawn whether or not the change was accepted.
        UpdateCompoundIcons();

		if (added && dropCount > 0)
		{
			AudioClip_ItemAdded();
		}

        return added;
    }

    public void UpdateCompoundIcons()
    {
        WeaponButton.WeaponType outType;
        int outQuantity = 0;
        for (int i = 0; i < m_CompoundIconMeshes.Length; i++)
        {
            // Each slot starts hidden and only a filled slot turns its renderer back on.
            m_CompoundIconMeshes[i].GetComponent<Renderer>().enabled = false;

            outQuantity = 0;
            if (GetCompoundDetails(i, out outType, out outQuantity))
            {
                m_CompoundIconMeshes[i].enabled = true;
                m_CompoundIconMeshAtlasSprites[i].ApplyMesh(Atlas_WeaponIcons.GetSpriteNameString(WeaponButton.GetSpriteNameEnumForType(outType)));

                // Shows the count over the lower of the item's own maximum and the binder cap.
                // Example: 3 held, item max 10, binder cap 5 gives "3/5".
                m_CompoundTextMeshes[i].text = outQuantity + "/" + (UniversalProjectile.GetMaxQuantity(outType) < m_MaxQuantity ? UniversalProjectile.GetMaxQuantity(outType) : m_MaxQuantity);
            }
            else
            {
                // Empty slots read "0/" followed by the binder cap.
                m_CompoundTextMeshes[i].text = outQuantity + "/" + m_MaxQuantity;
            }
        }
    }

    /// <summary>
    /// Highlights every empty slot and any filled slot of the dragged type still below the item's
    /// own maximum; no slot is un-highlighted here.
    /// </summary>
    public void HiliteAvailableSlots(WeaponButton.WeaponType typeDragging)
    {
        WeaponButton.WeaponType outType;
        int outQuantity = 0;
        for (int i = 0; i < m_CompoundIconMeshes.Length; i++)
        {
            if (GetCompoundDetails(i, out outType, out outQuantity))
            {
                if (outQuantity < UniversalProjectile.GetMaxQuantity(outType))
                {
                    if (outType == typeDragging)
                    {
                        ToggleTargetHilite(i, true);
                    }
                }
            }
            else
            {
                ToggleTargetHilite(i, true);
            }
        }
    }

    ItemQuantity GetQuantity(WeaponButton.WeaponType type)
    {
        for (int i = 0; i < m_Quantities.Count; i++)
        {
            if (m_Quantities[i].m_type == type)
            {
                return m_Quantities[i];
            }

        }

        return null;
    }

    /// <summary>
    /// Returns the entry at index when 0 &lt;= index &lt; Count, otherwise null.
    /// </summary>
    ItemQuantity GetQuantityForIndex(int index)
    {
        for (int i = 0; i < m_Quantities.Count; i++)
        {
            if (i == index)
            {
                return m_Quantities[i];
            }

        }

        return null;
    }

    /// <summary>
    /// Succeeds only when the player holds at least one of this binder and a list entry exists for
    /// the slot. The quantity is read fresh from the modifier table rather than from the cached
    /// m_Quantity. On failure type is LastEnum and quantity 0.
    /// </summary>
    public bool GetCompoundDetails(int index, out WeaponButton.WeaponType type, out int quantity)
    {
        type = WeaponButton.WeaponType.LastEnum;
        quantity = 0;

        if (LevelManager.mPlayerInfo.m_WeaponModifiers[(int)m_TargetWindow.m_WeaponSet, (int)GetWeaponTypeForBindType(m_BinderType)] > 0  && m_Quantities.Count > 0)
        {
            ItemQuantity iq = GetQuantityForIndex(index);
            if (iq != null)
            {
                type = iq.m_type;
                quantity = LevelManager.mPlayerInfo.m_WeaponModifiers[(int)m_TargetWindow.m_WeaponSet, (int)type];
                return true;
            }
        }

        return false;
    }

    public void Hide()
    {
        HideTargetHitlite();

        m_ModifierSetParent.SetActive(true);
        this.gameObject.SetActive(false);
        InventoryHUD_BG.mSelf.m_Done.enabled = true;
    }

    public bool IsMouseInBounds_Icon(int index)
    {
        // Casts a ray from m_Camera through the mouse position and tests it against the icon
        // renderer's world-space bounds.
        Ray ray = m_Camera.ScreenPointToRay(Input.mousePosition);
        Bounds iconBounds = m_CompoundIconMeshes[index].bounds;

        return iconBounds.IntersectRay(ray);
    }

    public void StartDrag(WeaponButton.WeaponType type, int quantity)
    {
		// No drag starts while the quantity slider or help dialog is showing.
		if (QuantitySlider.mSelf.gameObject.active | HelpDialog.mSelf.gameObject.active)
		{
			return;
		}

        // A drag already in progress or an empty stack is ignored; a started drag also highlights
        // the Equip store window as a drop target.
        if (m_ItemCoverOverlay.m_DragableIcon.m_Dragging == false && quantity > 0)
        {
            m_ItemCoverOverlay.m_DragableIcon.StartDraggingModItem(type, m_TargetWindow);
			StoreWindow.mStoreWindows[(int)StoreWindow.WindowAction.Equip].ToggleTargetHilite(true);
        }

    }

    Camera m_Camera;
    public string m_CameraTag;
}
