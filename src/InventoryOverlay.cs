/*
 * Holds the shop's buy and sell store windows and the category filter checkboxes. Filter state
 * sits in m_ItemFilters, indexed in the order of m_FilterCheckboxes and
 * StoreWindow.StoreItemSubCategory; GetFilterEnabled gives it to the store windows. A checkbox
 * change updates its flag and re-applies filters on both windows. mSelf is set in Start, not
 * Awake.
 */
using UnityEngine;

public class InventoryOverlay : MonoBehaviour
{
    public static InventoryOverlay mSelf;
    public StoreWindow m_Buy;
    public StoreWindow m_Sell;
    public Clickable3DObject m_BuyGold;
    public Clickable3DCheckbox[] m_FilterCheckboxes;
    private bool m_FiltersChanged;
    /// <summary>
    /// Five flags, so LoadFilters needs at least five checkboxes.
    /// </summary>
    private bool[] m_ItemFilters = new bool[5];

    void Awake()
    {
        m_BuyGold.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_BuyGold_OnMouseUp);
        LoadFilters();

        for (int i = 0; i < m_FilterCheckboxes.Length; i++)
            m_FilterCheckboxes[i].OnCheckChanged += new Clickable3DCheckbox.OnCheckChanged_EventHandler(InventoryOverlay_OnCheckChanged);
    }

    void OnDisable()
    {
    }

    void InventoryOverlay_OnCheckChanged(object sender, bool checkedState)
    {
        for (int i = 0; i < m_FilterCheckboxes.Length; i++)
        {
            // The sender's position gives the filter index; an unmatched sender changes no flag,
            // but both windows still re-filter.
            if (m_FilterCheckboxes[i].Equals(sender) == true)
            {
                m_ItemFilters[i] = checkedState;
                m_FiltersChanged = true;
                break;
            }
        }

        // Store windows are looked up by the integer value of WindowAction.
        StoreWindow.mStoreWindows[(int)StoreWindow.WindowAction.Buy].ApplyFilters();
        StoreWindow.mStoreWindows[(int)StoreWindow.WindowAction.Sell].ApplyFilters();
    }

    private void LoadFilters()
    {
        for (int i = 0; i < m_ItemFilters.Length; i++)
        {
            // Every filter starts enabled when the overlay awakes.
            m_ItemFilters[i] = true;
            m_FilterCheckboxes[i].SetChecked(m_ItemFilters[i]);
        }
    }

    public void SaveFilters()
    {
        // Each flag is stored as "1" or "0" under its category's name.
        for (int i = 0; i < m_ItemFilters.Length; i++)
            Profiles.SetProfileAttribute(((StoreWindow.StoreItemSubCategory)i).ToString(), (m_ItemFilters[i] == true ? "1" : "0"));
    }

    void m_BuyGold_OnMouseUp(object sender, int fingerID)
    {
        // With no LevelManager, or outside a tutorial level, the gold button switches to the
        // add-ins screen.
        if (LevelManager.mSelf == null || LevelManager.mSelf.m_IsTutorialLevel == false)
            InventoryHUD_BG.mSelf.ToggleMenuForCaption("ADD-INS");
    }

    public bool GetFilterEnabled(StoreWindow.StoreItemSubCategory category)
    {
        // The category value is used as an index, so it must be below five.
        return m_ItemFilters[(int)category];
    }

    void Start()
    {
        // Set in Start, so mSelf is still null during other objects' Awake.
        mSelf = this;
    }

    public void Initialize()
    {
        m_Buy.Initialize();
        m_Sell.Initialize();
    }

    void Update()
    {
    }
}
