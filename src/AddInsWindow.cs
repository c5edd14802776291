/*
 * Builds and lays out a scrolling list of add-in rows, one per AddInType, either as a store or as
 * a list of purchased items. It also maps each type to its category, group, title, description and
 * store product ID. Initialize loads the saved add-in counts, has CreateControls build the rows
 * once, sets each row's count for the window's action and lays the rows out. After that, scroll
 * bar events change a vertical offset; UpdateItemPositions applies it, and
 * ToggleItemVisibilityForPosition hides rows outside the cover overlay. Rows are stored by enum
 * value, while a separately sorted list decides their order on screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AddInsWindow : MonoBehaviour
{
    /// <summary>
    /// Running width, in characters with one space per word, at which FormatItemDetails starts a
    /// new line.
    /// </summary>
    const int charLimit = 40;
    public enum WindowAction
    {
        Purchased,
        Store
    }

    /// <summary>
    /// The values double as indices into m_Items, and loops run from 0 to Length - 1, so Length is
    /// both the count of real types and the "no type" result of lookups that fail.
    /// </summary>
    public enum AddInType
    {
        gold_10k,
        attribute_reset,
        attribute_points,
        ranks_advanced,
        gold_50k,
        attribute_points_5,
        advanced_stacking,
        mission_pack_1,
        adfree,
        Length //this has to be last item
    }

    /// <summary>
    /// Managed types are shown as permanent, and Unmanaged ones as consumables that must be used;
    /// GetCategoryForType assigns them.
    /// </summary>
    public enum AddInCategory
    {
        Managed,
        Unmanaged
    }

    /// <summary>
    /// The declared order is the primary layout key, so Perks rows come first, then Gold, then
    /// Attributes.
    /// </summary>
    public enum AddInGroup
    {
        Perks,
        Gold,
        Attributes
    }

    /// <summary>
    /// Sort key for one row: group first, then ascending price within the group. Type is carried
    /// along so UpdateItemPositions can map back to m_Items, and category is not compared. Example:
    /// any Perks row sorts before gold_10k (Gold, 0.99), which sorts before gold_50k (Gold, 2.99).
    /// </summary>
    public struct WindowItemOrderIndex : IComparable<WindowItemOrderIndex>
    {
        public AddInType m_Type;
        public AddInCategory m_Category;
        public AddInGroup m_AddInGroup;
        public float m_Price;

        public WindowItemOrderIndex(AddInType type, AddInCategory subCategory, float price, AddInGroup group)
        {
            this.m_Type = type;
            this.m_Category = subCategory;
            this.m_Price = price;
            this.m_AddInGroup = group;
        }

        #region IComparable<WindowItemOrderIndex> Members

        /// <summary>
        /// Equal group and equal price give 0, and List.Sort is unstable, so ties such as
        /// attribute_reset and attribute_points (both 0.99) may come out in either order.
        /// </summary>
        public int CompareTo(WindowItemOrderIndex other)
        {
            if (m_AddInGroup.CompareTo(other.m_AddInGroup) == 0)
            {
                return m_Price.CompareTo(other.m_Price);
            }
            else
            {
                return m_AddInGroup.CompareTo(other.m_AddInGroup);
            }
        }

        #endregion
    }

    /// <summary>
    /// Picks store or purchased behaviour, and its integer value is this window's slot in
    /// mAddInsWindows.
    /// </summary>
    public WindowAction m_WindowAction;
    public AddInsWindowItem m_ItemPrefab;
    [HideInInspector]
    public AddInsWindowItem[] m_Items;
    /// <summary>
    /// Window renderer bounds, captured in CreateControls. The top edge anchors the first row, and
    /// the height limits how far the list can scroll.
    /// </summary>
    Bounds m_Bounds;
    public ItemCoverOverlay m_ItemCoverOverlay;
    [HideInInspector]
    public ScrollBar m_ScrollBar;
    /// <summary>
    /// Only y is used: the upward offset added to every row, ranging from 0 to
    /// GetTotalVisibleItemsHeight.
    /// </summary>
    Vector3 m_ScollPosition;
    private float heightPercentage = 1.1f;
    /// <summary>
    /// Multiplier on a row's background height that gives the step between rows; at 1 the rows
    /// touch.
    /// </summary>
    private float itemSpacing = 1f;
    public AudioClip m_Audio_ItemScroll;
    /// <summary>
    /// Moves rows 0.3 to the right when true, otherwise 0.2 to the left, keeping them clear of the
    /// scroll bar side.
    /// </summary>
    public bool m_LeftScrollbar;

    List<WindowItemOrderIndex> m_WindowItemOrderIndexes = new List<WindowItemOrderIndex>();
    /// <summary>
    /// Whether each row, indexed like m_Items, was shown after the last visibility pass; used to
    /// detect rows that newly scroll into view.
    /// </summary>
    bool[] m_LastVisibleIndexes;

    /// <summary>
    /// Indexed by WindowAction value; OnDestroy clears this window's slot.
    /// </summary>
    public static AddInsWindow[] mAddInsWindows;

    /// <summary>
    /// Store product ID per AddInType, filled lazily by LoadProductList and shared by every window.
    /// </summary>
    public static Dictionary<AddInType, string> mMoVendProducts = new Dictionary<AddInType, string>();

    public static readonly int mAdvancedRankLimit = 20;
    public static bool mIsBillingSupported;

    /// <summary>
    /// Cleared in OnDestroy; nothing in this class sets them to true.
    /// </summary>
    public static bool mIsBillingInitialized;
    public string m_CameraTag;
    Camera m_Camera;

    /// <summary>
    /// Hooks up scroll bar events before any scrolling can happen, fills the product table and
    /// resolves the camera for mouse hit tests. It needs a ScrollBar somewhere in the children.
    /// </summary>
    void Awake()
    {
        m_ScrollBar = GetComponentInChildren<ScrollBar>();
        m_ScrollBar.OnScroll += m_ScrollBar_OnScroll;
        m_ScrollBar.OnNext += m_ScrollBar_OnNext;

        LoadProductList();

        SetCameraForTag(m_CameraTag);
    }

    /// <summary>
    /// Falls back to the first entry of Camera.allCameras when the tag is empty or no object
    /// carries it.
    /// </summary>
    public void SetCameraForTag(string camerTag)
    {
        m_CameraTag = camerTag;
        GameObject cameraObject = !string.IsNullOrEmpty(m_CameraTag) ? GameObject.FindGameObjectWithTag(m_CameraTag) : null;
        if (cameraObject == null)
        {
            m_Camera = Camera.allCameras[0];
        }
        else
        {
            m_Camera = cameraObject.GetComponent<Camera>();
        }
    }

    /// <summary>
    /// Passes the current count of listed rows to the scroll bar's step methods.
    /// </summary>
    private void m_ScrollBar_OnNext(ScrollBar sender, bool up)
    {
        int iTotalVisible = GetTotalVisibleItemsCount();

        if (up)
        {
            sender.IncrementUp(iTotalVisible);
        }
        else
        {
            sender.IncrementDown(iTotalVisible);
        }
    }

    /// <summary>
    /// Fills the table only while the dictionary is empty, so the repeated calls from the lookups
    /// below do nothing after the first. mission_pack_1 and adfree have no case, so they get no
    /// entry.
    /// </summary>
    static void LoadProductList()
    {
        if (mMoVendProducts == null)
        {
            mMoVendProducts = new Dictionary<AddInType, string>();
        }

        if (mMoVendProducts.Count == 0)
        {
            for (int i = 0; i < (int)AddInType.Length; i++)
            {
                switch ((AddInType)i)
                {
                    case AddInType.advanced_stacking:
                        mMoVendProducts.Add((AddInType)i, "1040274");
                        break;
                    case AddInType.attribute_points:
                        mMoVendProducts.Add((AddInType)i, "1040278");
                        break;
                    case AddInType.attribute_points_5:
                        mMoVendProducts.Add((AddInType)i, "1040277");
                        break;
                    case AddInType.attribute_reset:
                        mMoVendProducts.Add((AddInType)i, "1040279");
                        break;
                    case AddInType.gold_10k:
                        mMoVendProducts.Add((AddInType)i, "1040275");
                        break;
                    case AddInType.gold_50k:
                        mMoVendProducts.Add((AddInType)i, "1040276");
                        break;
                    case AddInType.ranks_advanced:
                        mMoVendProducts.Add((AddInType)i, "1040273");
                        break;
                }
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        // Discarding the rows here means the first CreateControls call after Start builds a fresh
        // set.
        m_Items = null;
    }

    /// <summary>
    /// TryGetValue sets productID to null when the type has no entry, so types such as adfree
    /// return null, not an empty string.
    /// </summary>
    public static string GetMoVendProductID(AddInType type)
    {
        LoadProductList();
        string productID = string.Empty;
        mMoVendProducts.TryGetValue(type, out productID);
        return productID;
    }

    /// <summary>
    /// Linear search over the table. When no value matches it returns AddInType.Length, the same
    /// marker that GetTypeForName uses.
    /// </summary>
    public static AddInType GetTypeForMoVendProductID(string productID)
    {
        LoadProductList();

        foreach (KeyValuePair<AddInType, string> kp in mMoVendProducts)
        {
            if (kp.Value == productID)
            {
                return kp.Key;
            }
        }

        return AddInType.Length;
    }

    /// <summary>
    /// Managed types are hidden in the paid version, and ranks_advanced is hidden until at least
    /// one has been bought. adfree is hidden in every case. Example: in the free version,
    /// ranks_advanced with 0 bought is hidden, and with 1 bought it is listed.
    /// </summary>
    public static bool IsTypeHidden(AddInType type)
    {
        if (AppGlobal.mIsPaidVersion && GetCategoryForType(type) == AddInCategory.Managed)
        {
            return true;
        }
        if (type == AddInType.ranks_advanced && SharedCode.AddIns.GetPurchasedAddins(AddInType.ranks_advanced) == 0)
        {
            return true;
        }
        if (type == AddInType.adfree)
        {
            return true;
        }

        return false;
    }

    public static AddInCategory GetCategoryForType(AddInType type)
    {
        switch (type)
        {
            case AddInType.ranks_advanced:
            case AddInType.advanced_stacking:
            case AddInType.mission_pack_1:
            case AddInType.adfree:
                return AddInCategory.Managed;
            default:
                return AddInCategory.Unmanaged;
        }
    }

    /// <summary>
    /// Any value outside the listed cases, such as Length, falls back to Gold.
    /// </summary>
    public static AddInGroup GetGroupForType(AddInType type)
    {
        switch (type)
        {
            case AddInType.ranks_advanced:
            case AddInType.advanced_stacking:
            case AddInType.mission_pack_1:
            case AddInType.adfree:
                return AddInGroup.Perks;
            case AddInType.gold_10k:
            case AddInType.gold_50k:
                return AddInGroup.Gold;
            case AddInType.attribute_reset:
            case AddInType.attribute_points:
            case AddInType.attribute_points_5:
                return AddInGroup.Attributes;
            default:
                return AddInGroup.Gold;
        }
    }

    /// <summary>
    /// Turns the scroll bar's fraction into an offset. With 8 listed rows of height 1 and a window
    /// 5 tall, the range is 8 - 4.8 = 3.2, so 50% raises every row by 1.6.
    /// </summary>
    void m_ScrollBar_OnScroll(ScrollBar sender, ScrollBarButton button, float scrollPercentage)
    {
        m_ScollPosition.y = GetTotalVisibleItemsHeight() * scrollPercentage;

        UpdateItemPositions();
    }

    /// <summary>
    /// Inverse of the OnScroll mapping. When the list fits and the offset is 0, this is 0/0 = NaN,
    /// which Initialize checks for.
    /// </summary>
    public float GetPercentageForScrollPosition()
    {
        return m_ScollPosition.y / GetTotalVisibleItemsHeight();
    }

    public void Audio_PlayItemScroll()
    {
        if (m_Audio_ItemScroll != null)
        {
            if (SharedCode.GameOptions.mSoundOn)
                AudioSource.PlayClipAtPoint(m_Audio_ItemScroll, transform.position, SharedCode.GameOptions.SoundVolume);
        }
    }

    /// <summary>
    /// Counts rows that take a slot in the list (not hidden and quantity above 0), whether or not
    /// the overlay currently clips them.
    /// </summary>
    private int GetTotalVisibleItemsCount()
    {
        int iNumVisible = 0;

        for (int i = 0; i < m_Items.Length; i++)
        {
            if (IsTypeHidden(m_Items[i].m_Type))
            {
                continue;
            }

            if (m_Items[i].m_Quantity > 0)
            {
                iNumVisible++;
            }
        }

        return iNumVisible;
    }

    /// <summary>
    /// Scroll range: the total height of listed rows minus 96% of the window height, clamped at 0.
    /// Every row is assumed to be as tall as the first row's background.
    /// </summary>
    private float GetTotalVisibleItemsHeight()
    {
        float amount = 0;

        if (m_Items.Length > 0)
        {
            amount = GetTotalVisibleItemsCount() * (m_Items[0].m_BackgroundMesh.bounds.size.y * itemSpacing);
            amount -= m_Bounds.size.y * 0.96f;

            if (amount < 0)
            {
                amount = 0;
            }
        }

        return amount;
    }

    /// <summary>
    /// Builds rows only while m_Items is null. It instantiates one row per type from the prefab,
    /// records each row's sort key and sorts the keys once, then does the first layout.
    /// </summary>
    public void CreateControls()
    {
        if (m_Items == null)
        {
            // Captured before layout, because InitialItemPosition and GetTotalVisibleItemsHeight
            // read these bounds.
            m_Bounds = this.GetComponent<Renderer>().bounds;
            m_Items = new AddInsWindowItem[(int)AddInType.Length];
            m_LastVisibleIndexes = new bool[m_Items.Length];

            for (int i = 0; i < m_Items.Length; i++)
            {

                m_Items[i] = Instantiate(m_ItemPrefab) as AddInsWindowItem;
                m_Items[i].SetType((AddInType)i, m_WindowAction);
                // Price and group are read after SetType, so each sort key matches the type the
                // row was given.
                m_WindowItemOrderIndexes.Add(new WindowItemOrderIndex((AddInType)i, m_Items[i].m_Category, m_Items[i].Price, m_Items[i].m_Group));
            }

            m_WindowItemOrderIndexes.Sort();

            UpdateItemPositions();
        }
    }

    /// <summary>
    /// Start point for the first row: y sits 0.9 of a row height below the window's top edge,
    /// raised by the scroll offset, and x is nudged away from the scroll bar.
    /// </summary>
    Vector3 InitialItemPosition
    {
        get
        {
            Vector3 position = transform.position;

            if (m_LeftScrollbar)
            {
                position.x += 0.3f;
            }
            else
            {
                position.x -= 0.2f;
            }

            position.y = m_Bounds.max.y - (m_ItemPrefab.m_BackgroundMesh.bounds.size.y * 0.9f) + m_ScollPosition.y;

            return position;
        }
    }

    /// <summary>
    /// Walks the sorted keys rather than m_Items, so rows appear by group and then price. Hidden or
    /// zero-quantity rows get no slot and are not moved. Each placed row moves the cursor down by
    /// its own background height.
    /// </summary>
    public void UpdateItemPositions()
    {
        Vector3 position = InitialItemPosition;
        for (int i = 0; i < m_WindowItemOrderIndexes.Count; i++)
        {
            int index = (int)m_WindowItemOrderIndexes[i].m_Type;
            if (IsTypeHidden((AddInType)index))
            {
                continue;
            }
            else if (m_Items[index].m_Quantity > 0)
            {
                m_Items[index].m_Transform.position = position;
                position.y -= m_Items[index].m_BackgroundMesh.bounds.size.y * itemSpacing;
            }
        }

        // Runs after positioning because the visibility test reads the rows' moved bounds.
        ToggleItemVisibilityForPosition();
    }

    /// <summary>
    /// A row is shown when it has quantity above 0 and lies inside the cover overlay's renderer
    /// bounds with a 0.25 margin at top and bottom. It must also not be hidden by type and, for an
    /// Amazon store window, must match a catalogue SKU.
    /// </summary>
    void ToggleItemVisibilityForPosition()
    {
        // position check
        Vector3 min = m_ItemCoverOverlay.GetComponent<Renderer>().bounds.min;
        Vector3 max = m_ItemCoverOverlay.GetComponent<Renderer>().bounds.max;
        float offset = 0.25f;
        bool soundEffect = false;
        bool hadVisible = false;
        // The scroll sound is only allowed when something was visible before this pass, so the
        // first layout plays no sound.
        for (int i = 0; i < m_LastVisibleIndexes.Length; i++)
        {
            if (m_LastVisibleIndexes[i])
            {
                hadVisible = true;
                break;
            }
        }

        for (int i = 0; i < m_Items.Length; i++)
        {
            bool show = m_Items[i].m_Quantity > 0
                && (m_Items[i].m_BackgroundMesh.bounds.min.y - offset > min.y)
                && (m_Items[i].m_BackgroundMesh.bounds.max.y + offset < max.y);

            // With Amazon billing, a store row shows only when the fetched catalogue has a SKU
            // equal to its type name. A null or empty catalogue hides every store row.
            if (m_WindowAction == WindowAction.Store && AppGlobal.mBillingMethod == AddInsOverlay.BillingMethod.Amazon)
            {
                if (AddInsOverlay.mSelf.m_AvailableItems != null && AddInsOverlay.mSelf.m_AvailableItems.Count > 0)
                {
                    bool foundProduct = false;
                    foreach (AmazonItem item in AddInsOverlay.mSelf.m_AvailableItems)
                    {
                        if (item.sku == m_Items[i].TypeName)
                        {
                            foundProduct = true;
                            // Stored on the row; the price label shows it on the row's next
                            // SetCount call.
                            m_Items[i].m_FormattedPrice = item.price;
                            break;
                        }
                    }
                    if (!foundProduct)
                    {
                        show = false;
                    }
                }
                else
                {
                    show = false;
                }
            }

            // Hid Check
            if (IsTypeHidden(m_Items[i].m_Type))
            {
                show = false;
            }

            m_Items[i].ToggleRenderers(show);

            // Marks the sound for any row that turns visible in this pass, when something was
            // visible before.
            if (hadVisible && show && m_LastVisibleIndexes[i] != show)
            {
                soundEffect = true;
            }

            m_LastVisibleIndexes[i] = show;
        }

        if (soundEffect)
        {
            Audio_PlayItemScroll();
        }
    }

    /// <summary>
    /// Order matters: saved counts are loaded before they are read, the rows exist before counts
    /// are set, and layout comes after the counts because rows at 0 take no slot.
    /// </summary>
    public void Initialize()
    {
        SharedCode.AddIns.Load();

        CreateControls();
        m_ScrollBar.Initialize();

        switch (m_WindowAction)
        {
            case WindowAction.Store:
                for (int i = 0; i < m_Items.Length; i++)
                {
                    // In the store, a Managed type owned exactly once gets quantity 0, so it drops
                    // out of the list. Every other row gets 1, which only marks it as listed.
                    if (m_Items[i].m_Category == AddInsWindow.AddInCategory.Managed && SharedCode.AddIns.GetPurchasedAddins((AddInType)i) == 1)
                    {
                        m_Items[i].SetCount(0);
                    }
                    else
                    {
                        m_Items[i].SetCount(1);
                    }

                    m_Items[i].SetTitle(GetItemTitle((AddInType)i));
                }
                break;
            case WindowAction.Purchased:
                for (int i = 0; i < m_Items.Length; i++)
                {
                    // Purchased rows take the owned count, so types never bought get 0 and are not
                    // listed.
                    m_Items[i].SetCount(SharedCode.AddIns.GetPurchasedAddins((AddInType)i));
                    m_Items[i].SetTitle(GetItemTitle((AddInType)i));
                }
                break;
        }

        UpdateItemPositions();

        // NaN (nothing to scroll) resets the scroll bar to the top instead of being passed on.
        float percentage = GetPercentageForScrollPosition();
        if (float.IsNaN(percentage))
        {
            m_ScrollBar.SetPositionForPercentage(0);
        }
        else
        {
            m_ScrollBar.SetPositionForPercentage(percentage);
        }
    }

    /// <summary>
    /// Same count rules as Initialize, without resetting titles or the scroll bar. Does nothing
    /// before the rows exist, and lays rows out again only while the inventory HUD is active.
    /// </summary>
    public void RefreshCounts()
    {
        if (m_Items == null)
        {
            return;
        }

        switch (m_WindowAction)
        {
            case WindowAction.Store:
                for (int i = 0; i < m_Items.Length; i++)
                {
                    if (m_Items[i].m_Category == AddInsWindow.AddInCategory.Managed && SharedCode.AddIns.GetPurchasedAddins((AddInType)i) == 1)
                    {
                        m_Items[i].SetCount(0);
                    }
                    else
                    {
                        m_Items[i].SetCount(1);
                    }
                }
                break;
            case WindowAction.Purchased:
                for (int i = 0; i < m_Items.Length; i++)
                {
                    m_Items[i].SetCount(SharedCode.AddIns.GetPurchasedAddins((AddInType)i));
                }
                break;
        }

        if (InventoryHUD_BG.mSelf.gameObject.activeInHierarchy)
        {
            UpdateItemPositions();
        }
    }

    /// <summary>
    /// Length and any value without a case give "Undefined".
    /// </summary>
    public static string GetItemTitle(AddInType type)
    {
        switch (type)
        {
            case AddInType.attribute_reset:
                return "Attribute Reset";
            case AddInType.attribute_points:
                return "1 Attribute Point";
            case AddInType.ranks_advanced:
                return "Advanced Ranks";
            case AddInType.gold_10k:
                return "$10,000 Gold";
            case AddInType.gold_50k:
                return "$50,000 Gold";
            case AddInType.attribute_points_5:
                return "5 Attribute Points";
            case AddInType.advanced_stacking:
                return "Advanced Stacking";
            case AddInType.mission_pack_1:
                return "Deep Space";
            case AddInType.adfree:
                return "Ad-Free";
            default:
                return "Undefined";
        }
    }

    /// <summary>
    /// Returns an empty string for a value without a case, such as Length.
    /// </summary>
    public static string GetItemDetails(AddInType type)
    {
        string details = string.Empty;
        switch (type)
        {
            case AddInType.ranks_advanced:
                details += "Unlock the full game to continue earning experience after reaching level " + AddInsWindow.mAdvancedRankLimit + ". ";
                break;
            case AddInType.advanced_stacking:
                details += "Increase the maximum enhancer stack limit to 15. ";
                break;
            case AddInType.attribute_reset:
                details += "Un-assigns all attribute points so they can be re-allocated. ";
                break;
            case AddInType.attribute_points:
                details += "Add 1 attribute point to any of your stats without leveling up. ";
                break;
            case AddInType.gold_10k:
                details += "Add $10,000 gold to your inventory. ";
                break;
            case AddInType.gold_50k:
                details += "Add $50,000 gold to your inventory. ";
                break;
            case AddInType.attribute_points_5:
                details += "Add 5 attribute points to any of your stats without leveling up. ";
                break;
            case AddInType.mission_pack_1:
                details += "Unlocks an additional 18 missions featuring 18 new enemies and 3 new challenging boss fights.  This is an extension to the main 30 mission campaign";
                break;
            case AddInType.adfree:
                details += "Permanently removes advertisements.";
                break;
        }

        return details;
    }

    /// <summary>
    /// mission_pack_1 gets its own note in place of the category text. Every other type gets "Note:
    /// " followed by the permanent or must-be-used sentence for its category.
    /// </summary>
    public static string GetItemNote(AddInType type)
    {
        string note = string.Empty;
        if (GetCategoryForType(type) == AddInCategory.Managed)
        {
            note = "This item is permanent and will apply to all profiles on this device.";
        }
        else
        {
            note = "This item must be \"Used\" after it is purchased in order to take effect.";
        }

        if (type == AddInType.mission_pack_1)
        {
            return "INPORTANT NOTE:\nMission unlocks and star requirements still apply after you buy this add-in. The first mission in this pack can be accessed after mission 30 is completed.";
        }
        return "Note: " + note;
    }

    /// <summary>
    /// Text that already contains a newline is only trimmed. Otherwise words wrap greedily, and a
    /// word that brings the running count to 40 or more starts a new line. Example: 9-letter words
    /// add 10 each, so the fourth word reaches 40 and moves down, leaving that line at 10. The
    /// result ends with a space.
    /// </summary>
    string FormatItemDetails(string details)
    {
        if (details.Contains("\n"))
        {
            return details.Trim();
        }
        else
        {
            string[] words = details.Trim().Split(new string[] { " " }, StringSplitOptions.None);
            details = string.Empty;

            int count = 0;
            for (int i = 0; i < words.Length; i++)
            {
                count += words[i].Length + 1; // the +1 is for the space
                if (count >= charLimit)
                {
                    details += "\n";
                    // The word moved onto the new line counts toward it.
                    count = words[i].Length + 1;
                }
                details += words[i] + " ";
            }

            return details;
        }
    }

    /// <summary>
    /// Casts a ray from m_Camera through the mouse against the window renderer's axis-aligned world
    /// bounds. It needs SetCameraForTag to have set the camera.
    /// </summary>
    public bool IsMouseInBounds()
    {
        Ray ray = m_Camera.ScreenPointToRay(Input.mousePosition);
        Bounds bounds = GetComponent<Renderer>().bounds;
        return bounds.IntersectRay(ray);
    }
    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Rows are instantiated without a parent, so they don't follow the window's active state; this
    /// handler and OnDisable switch them on and off with it.
    /// </summary>
    void OnEnable()
    {
        if (m_Items != null && m_Items.Length > 0)
        {
            for (int i = 0; i < m_Items.Length; i++)
            {
                m_Items[i].gameObject.SetActive(true);
            }
        }
    }

    void OnDisable()
    {
        if (m_Items != null && m_Items.Length > 0)
        {
            for (int i = 0; i < m_Items.Length; i++)
            {
                // Skips rows that are already destroyed, such as during scene teardown.
                if (m_Items[i] != null)
                {
                    m_Items[i].gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Resets the shared billing flags and this window's slot. mAddInsWindows must already hold a
    /// slot for this action.
    /// </summary>
    void OnDestroy()
    {
        mIsBillingSupported = false;
        mIsBillingInitialized = false;
        mAddInsWindows[(int)m_WindowAction] = null;
        m_Items = null;
    }

}
