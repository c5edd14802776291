/*
 * Runs a pop-up quantity picker for store drags. Show works out a limit from the action, the
 * item's category and the player's gold, opens the single panel and seeds its ScrollBar at a count
 * of one. Dragging the bar or pressing its arrows makes it report a fraction, and OnScroll turns
 * that into m_Qty and refreshes the count, the price caption and a tick sound. OK hides the panel
 * and passes m_Qty to the drag source's CompleteDrop, while Cancel only hides it. While the panel
 * is open, the scroll bars of every store window are disabled, and Hide turns them back on.
 */
using UnityEngine;

public class QuantitySlider : MonoBehaviour {

    /// <summary>
    /// Set in Awake; the static Show works entirely through this, so it only works after this
    /// panel's Awake has run.
    /// </summary>
    public static QuantitySlider mSelf;

    public ScrollBar m_ScrollBar;

    public int m_MaxQuantity = 10;

    public TextMesh m_ActionText;

    public TextMesh m_QuantityText;

    public TextMesh m_CostText;

    public TextMesh m_TitleText;

    public Clickable3DObject m_Button_Ok;

    public Clickable3DObject m_Button_Cancel;

    StoreWindowItemDragable m_DropSource;

    public MeshRenderer m_Icon;

    AtlasSprite m_IconAtlasSprite;

    object m_DropTarget;

    public AudioClip m_IncrementChange;

    /// <summary>
    /// Last whole count seen by OnScroll; the tick sound plays only when the count changes, not on
    /// every drag frame.
    /// </summary>
    int m_LastValue;

    int m_Price;

    /// <summary>
    /// Count taken from the scroll fraction; OK completes the drop only when it is above zero.
    /// </summary>
    int m_Qty;

    StoreWindow.WindowAction m_Action;

    Transform[] m_Transforms;

    void Awake()
    {
        mSelf = this;

        m_ScrollBar.OnScroll += new ScrollBar.OnScroll_EventHandler(m_ScrollBar_OnScroll);

        m_ScrollBar.OnNext += new ScrollBar.OnNext_EventHandler(m_ScrollBar_OnNext);

        m_QuantityText.text = "1";

        m_Button_Ok.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_Button_Ok_OnMouseUp);
        m_Button_Cancel.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_Button_Cancel_OnMouseUp);

        m_IconAtlasSprite = m_Icon.GetComponent<AtlasSprite>();

        // Snapshot of this object and its children at Awake time; IsChildOfTransform only matches
        // transforms that were present then.
        m_Transforms = GetComponentsInChildren<Transform>();

        // The panel stays hidden until Show, and mSelf stays set while it is inactive.
        mSelf.gameObject.SetActive(false);

    }
    /// <summary>
    /// Determines if the given transforms equals "this" or any of its children
    /// </summary>
    public bool IsChildOfTransform(Transform tf)
    {
        for (int i = 0; i < m_Transforms.Length; i++)
        {
            if (m_Transforms[i].Equals(tf))
                return true;
        }
        return false;
    }

    void m_ScrollBar_OnNext(ScrollBar sender, bool up)
    {
        if (up)
        {
            // Up lowers the count by one, because counts grow away from the bar's top (vertical)
            // or left (horizontal) end; see ScrollBar.IncrementUp.
            sender.IncrementUp(m_MaxQuantity);
        }
        else
        {
            sender.IncrementDown(m_MaxQuantity);
        }
    }

    void m_Button_Cancel_OnMouseUp(object sender, int fingerID)
    {
        Hide();
    }

    void m_Button_Ok_OnMouseUp(object sender, int fingerID)
    {
        // Hide runs first, so the store scroll bars are re-enabled before the drop is completed.
        Hide();
        if(m_Qty > 0)
            m_DropSource.CompleteDrop(m_DropTarget, m_Qty);
        if (CompoundEnhancerWindow.IsAnyActive)
        {
            CompoundEnhancerWindow.ActiveWindow.UpdateQuantities();
            CompoundEnhancerWindow.ActiveWindow.UpdateCompoundIcons();
        }
    }

    void Audio_PlayIncrement()
    {
        if (m_IncrementChange != null && SharedCode.GameOptions.mSoundOn)
            AudioSource.PlayClipAtPoint(m_IncrementChange, transform.position, SharedCode.GameOptions.SoundVolume);
    }

    public static void Show(int max, StoreWindowItemDragable item, object dropTarget, StoreWindow.WindowAction action, string actionTitle)
    {
        bool specialItem = false;

        StoreWindow.StoreItemSubCategory itemCat = StoreWindowItem.GetSubCategoryForType(item.m_WeaponType);

        // Buying caps the count. Special items allow one; others allow at most gold / price, e.g.
        // 250 gold at price 100 gives 2. Single-use items and an unlimited max (-1) take that
        // figure outright, otherwise it can only lower max. If the player can't afford one, max is
        // left as passed.
        if (action == StoreWindow.WindowAction.Buy)
        {
            if (itemCat == StoreWindow.StoreItemSubCategory.Special)
            {
                specialItem = true;
                max = 1;
            }
            else if (LevelManager.mPlayerInfo.m_Gold / item.m_Price > 0)
            {
                // limit how many items can be bought to what the player could afford if they bought alllllll that they could
                // but bombs and single use
                int maxPlayerCouldBuy = LevelManager.mPlayerInfo.m_Gold / item.m_Price;
                if (itemCat == StoreWindow.StoreItemSubCategory.Single_Use || max == -1)
                {
                    max = maxPlayerCouldBuy;
                }
                else if (maxPlayerCouldBuy < max)
                {
                    max = maxPlayerCouldBuy;
                }
            }
        }
        // A -1 still here means unlimited and becomes 100; the result is then held within 0..1000.
        if (max == -1)
            max = 100;
        max = Mathf.Clamp(max, 0, 1000);
        
        mSelf.m_TitleText.text = StoreWindow.GetItemTitle(item.m_WeaponType);
        mSelf.m_ActionText.text = actionTitle;
        mSelf.m_LastValue = 1;
        mSelf.m_MaxQuantity = max;
        mSelf.m_DropSource = item;
        mSelf.m_DropTarget = dropTarget;
        // Placeholder text; SetPositionForCount below raises OnScroll, which rewrites it with the
        // real count.
        mSelf.m_QuantityText.text = "x 0";

        mSelf.gameObject.SetActive(true);


        // Initialize has to follow SetActive: it measures renderer bounds and sets the bar's
        // travel range before the button is placed.
        mSelf.m_ScrollBar.Initialize();

        mSelf.m_ScrollBar.ResetScrollButton();

        // Trace for max 10: the fraction comes out slightly above 0.1, so OnScroll gives
        // (int)(just over 1) = 1. For max 0 the fraction is NaN, the button goes to the start of
        // the track and m_Qty becomes 0.
        mSelf.m_ScrollBar.SetPositionForCount(1, max);

        mSelf.SetType(item.m_WeaponType);

        mSelf.m_Price = item.m_Price;

        mSelf.m_Action = action;

        mSelf.UpdateCostCaption(specialItem);

        foreach (var sw in StoreWindow.mStoreWindows)
            sw.m_ScrollBar.enabled = false;

        if (specialItem)
        {
            mSelf.m_QuantityText.text = "Special items are not for sale\nmust be discovered in game.";
            mSelf.m_QuantityText.GetComponent<Renderer>().sharedMaterial = ScrollingTextManager.GetMaterialForColor(ScrollingTextManager.MaterialColor.Cyan);
            mSelf.m_Button_Ok.enabled = false;
            mSelf.m_ScrollBar.gameObject.SetActive(false);
        }
        else
        {
            mSelf.m_QuantityText.GetComponent<Renderer>().sharedMaterial = ScrollingTextManager.GetMaterialForColor(ScrollingTextManager.MaterialColor.White);
            mSelf.m_Button_Ok.enabled = true;
            mSelf.m_ScrollBar.gameObject.SetActive(true);

            if (LevelManager.mSelf != null && LevelManager.mSelf.m_IsTutorialLevel)
                max = 1;

            // With at most one choice (tutorial levels force this), the panel confirms itself at
            // once: m_Qty (1 here, or 0 when max is 0) is dropped and the panel hides.
            if (max <= 1)
            {
                mSelf.m_Button_Ok_OnMouseUp(mSelf, 1);
            }
        }
    }

    void SetType(WeaponButton.WeaponType type)
    {
        m_IconAtlasSprite.ApplyMesh(Atlas_WeaponIcons.GetSpriteNameString(WeaponButton.GetSpriteNameEnumForType(type)));
    }

    public void Hide()
    {
        foreach (var sw in StoreWindow.mStoreWindows)
            sw.m_ScrollBar.enabled = true;

        mSelf.gameObject.SetActive(false);
    }

    void m_ScrollBar_OnScroll(ScrollBar sender, ScrollBarButton button, float scrollPercentage)
    {
        // Truncates, e.g. a fraction of 0.37 with a max of 10 gives 3; the full fraction 1.0 gives
        // m_MaxQuantity.
        m_Qty = (int)(scrollPercentage * m_MaxQuantity);

        m_QuantityText.text = "x " + m_Qty.ToString("N0");

        UpdateCostCaption(false);

        if (m_LastValue != m_Qty)
        {
            m_LastValue = m_Qty;
            Audio_PlayIncrement();
        }
        
    }


    /// <summary>
    /// bReadOnly only matters for Buy, where it shows Not for Sale; any action other than Buy or
    /// Sell hides the cost. The cost is price times m_Qty, shown in the current culture's currency
    /// format with no decimals, e.g. 25 x 4 is shown as 100.
    /// </summary>
    void UpdateCostCaption(bool bReadOnly)
    {
        switch (m_Action)
        {
            case StoreWindow.WindowAction.Buy:
                m_CostText.GetComponent<Renderer>().enabled = true;
                if (bReadOnly)
                    m_CostText.text = "Not for Sale";
                else
                    m_CostText.text = (m_Price * (m_Qty)).ToString("C0");
                
                break;
            case StoreWindow.WindowAction.Sell:
                m_CostText.GetComponent<Renderer>().enabled = true;
                m_CostText.text = (m_Price * (m_Qty)).ToString("C0");
                break;
            default:
                m_CostText.GetComponent<Renderer>().enabled = false;
                break;
        }
    }

    void Update()
    {
    }
}
