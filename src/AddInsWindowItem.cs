/*
 * One row of the add-in list, plus the static code that turns a store product name into a granted
 * add-in. AddInsWindow calls SetType once to fix the row's type, group, category and button label.
 * It then calls SetCount and SetTitle to fill the text, and ToggleRenderers as the row scrolls in
 * and out of view. HandlePurchase resolves a product name through GetTypeForName, which strips
 * store suffixes, and PurchaseComplete records the grant, saves it and gives feedback.
 */
using System;
using UnityEngine;

public class AddInsWindowItem : MonoBehaviour
{
    [HideInInspector]
    public AddInsWindow.AddInType m_Type;

    [HideInInspector]
    public AddInsWindow.AddInCategory m_Category;

    [HideInInspector]
    public AddInsWindow.AddInGroup m_Group;

    [HideInInspector]
    public AddInsWindow.WindowAction m_WindowAction;

    [HideInInspector]
    public int m_Quantity;

    [HideInInspector]
    public Transform m_Transform;
    public MeshRenderer m_BackgroundMesh;
    public TextMesh m_Title;
    public TextMesh m_Count;

    public Clickable3DObject m_Button_Buy;
    public TextMesh m_ButtonText;

    public AudioClip m_Audio_UseAddin;
    public AudioClip m_Audio_Error;

    [HideInInspector]
    public string m_FormattedPrice = string.Empty;

    // Use this for initialization
    void Awake()
    {
        m_Transform = transform;

        m_Button_Buy.OnMouseUp += m_Button_Buy_OnMouseUp;
    }

    /// <summary>
    /// Product IDs containing "android.test" are only logged and grant nothing. Any ID that
    /// GetTypeForName can't resolve comes back as Length, and this throws instead of granting.
    /// </summary>
    public static void HandlePurchase(string productId, int quantity)
    {
        if (productId.Contains("android.test"))
        {
            Debug.Log(productId + " purchase succeeded!");
            return;
        }

        SharedCode.AddIns.LogEvent("HandlePurchase", productId);

        AddInsWindow.AddInType type = GetTypeForName(productId);

        if (type != AddInsWindow.AddInType.Length)
        {
            PurchaseComplete(type, quantity);
        }
        else
        {
            throw new Exception("Invalid product id");
        }
    }

    /// <summary>
    /// Starts from the enum name, appends "_full" in the paid version, then "_ca1" for adfree under
    /// Amazon billing. Example: gold_10k in the paid version gives "gold_10k_full".
    /// </summary>
    public static string GetTypeName(AddInsWindow.AddInType type)
    {
        string typeName = type.ToString();

        if (AppGlobal.mIsPaidVersion)
        {
            typeName += "_full";
        }

        if (AppGlobal.mBillingMethod == AddInsOverlay.BillingMethod.Amazon)
        {
            switch (type)
            {
                case AddInsWindow.AddInType.adfree:
                    typeName += "_ca1";
                    break;
            }
        }

        return typeName;
    }

    /// <summary>
    /// Strips the suffixes in this order: "_HD", then "_full", then "_ca1". Example:
    /// "gold_10k_full_HD" becomes "gold_10k_full" and then "gold_10k". Parse failures are logged
    /// and return Length.
    /// </summary>
    public static AddInsWindow.AddInType GetTypeForName(string typeName)
    {
        try
        {
            if (typeName.EndsWith("_HD"))
            {
                typeName = typeName.Substring(0, typeName.LastIndexOf("_HD"));
            }

            if (typeName.EndsWith("_full"))
            {
                typeName = typeName.Substring(0, typeName.LastIndexOf("_full"));
            }

            if (typeName.EndsWith("_ca1"))
            {
                typeName = typeName.Substring(0, typeName.LastIndexOf("_ca1"));
            }

            return (AddInsWindow.AddInType)Enum.Parse(typeof(AddInsWindow.AddInType), typeName);
        }
        catch (Exception ex)
        {
            SharedCode.AddIns.LogEvent("An Exception occurred in AddInsWindowItem.GetTypeForName: " + typeName, ex.Message);
        }

        return AddInsWindow.AddInType.Length;
    }

    public string TypeName
    {
        get
        {
            return GetTypeName(m_Type);
        }
    }

    /// <summary>
    /// For a Managed type not yet owned, it first closes whichever purchase or support dialog is
    /// open. Errors there are swallowed so the grant still goes ahead. It then adds the quantity,
    /// saves, logs, shows a caption (except under Amazon billing) and plays the purchase sound.
    /// </summary>
    public static void PurchaseComplete(AddInsWindow.AddInType type, int quantity)
    {
        if (AddInsWindow.GetCategoryForType(type) == AddInsWindow.AddInCategory.Managed)
        {
            try
            {
                if (SharedCode.AddIns.GetPurchasedAddins(type) == 0)
                {
                    if (AddInPurchaseDialog.mSelf != null && AddInPurchaseDialog.mSelf.gameObject.active)
                    {
                        AddInPurchaseDialog.mSelf.Hide();
                    }
                    else if (AddInsSupportDialog.mSelf != null && AddInsSupportDialog.mSelf.gameObject.active)
                    {
                        AddInsSupportDialog.mSelf.Hide();
                    }
                }
            }
            catch
            {
            }
        }
        
        SharedCode.AddIns.IncreaseAddIn(type, quantity);
        SharedCode.AddIns.Save_Permanent();
        SharedCode.AddIns.LogPurchaseSuccess(type);

        if (EventCaption.mSelf != null && AppGlobal.mBillingMethod != AddInsOverlay.BillingMethod.Amazon)
        {
            EventCaption.mSelf.Show(AddInsWindow.GetItemTitle(type) + " Purchased!", Color.green);
        }
        MusicController.PlayEffect(MusicController.EffectClip.AddInPurchaseComplete, SharedCode.GameOptions.SoundVolume);
    }

    public void Audio_UseAddin()
    {
        if (m_Audio_UseAddin != null)
        {
            if (SharedCode.GameOptions.mSoundOn)
                AudioSource.PlayClipAtPoint(m_Audio_UseAddin, transform.position, SharedCode.GameOptions.SoundVolume);
        }
    }

    public void Audio_Error()
    {
        if (m_Audio_Error != null)
        {
            if (SharedCode.GameOptions.mSoundOn)
                AudioSource.PlayClipAtPoint(m_Audio_Error, transform.position, SharedCode.GameOptions.SoundVolume);
        }
    }

    void m_Button_Buy_OnMouseUp(object sender, int fingerID)
    {
         if (InventoryHUD_BG.IsDialogShowing)
        {
            return;
        }
    }
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Store rows read "Upgrade". Purchased rows read "Use" in green for Unmanaged types, or
    /// "Active" in cyan for Managed ones. Group and category come from AddInsWindow, so they agree
    /// with its sort keys.
    /// </summary>
    public void SetType(AddInsWindow.AddInType type, AddInsWindow.WindowAction action)
    {
        m_Type = type;
        m_Group = AddInsWindow.GetGroupForType(type);
        m_Category = AddInsWindow.GetCategoryForType(type);
        m_WindowAction = action;

        if (m_WindowAction == AddInsWindow.WindowAction.Store)
        {
            m_ButtonText.text = "Upgrade";
        }
        else if(m_Category == AddInsWindow.AddInCategory.Unmanaged)
        {
            m_ButtonText.text = "Use";
            m_ButtonText.GetComponent<Renderer>().material.color = Color.green;
        }
        else
        {
            m_ButtonText.text = "Active";
            m_ButtonText.GetComponent<Renderer>().material.color = Color.cyan;
        }
    }

    /// <summary>
    /// Store rows show the catalogue price if one is known, otherwise "Permanent" or "Consumable".
    /// Purchased rows show "Permanent" for Managed types, otherwise the count, such as "x 3".
    /// </summary>
    public void SetCount(int quantity)
    {
        m_Quantity = quantity;

        if (m_WindowAction == AddInsWindow.WindowAction.Store)
        {
            if (!string.IsNullOrEmpty(m_FormattedPrice))
            {
                m_Count.text = m_FormattedPrice;
            }
            else if (m_Category == AddInsWindow.AddInCategory.Managed)
            {
                m_Count.text = "Permanent";
            }
            else
            {
                m_Count.text = "Consumable";
            }
        }
        else if (m_Category == AddInsWindow.AddInCategory.Managed)
        {
            m_Count.text = "Permanent";
        }
        else
        {
            m_Count.text = "x " + m_Quantity;
        }
    }

    /// <summary>
    /// Fixed prices that AddInsWindow uses as the sort key within a group; a type without a case
    /// gives 0.
    /// </summary>
    public float Price
    {
        get
        {
            switch (m_Type)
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

                default:
                    return 0;
            }
        }
    }

    public void SetTitle(string title)
    {
        m_Title.text = title;
    }

    /// <summary>
    /// Hides the row by turning its renderers off rather than deactivating the row. The buy
    /// button's GameObject is switched with it.
    /// </summary>
    public void ToggleRenderers(bool show)
    {
        m_BackgroundMesh.enabled = show;

        m_Title.GetComponent<Renderer>().enabled = show;
        m_Count.GetComponent<Renderer>().enabled = show;
        if (m_WindowAction == AddInsWindow.WindowAction.Store)
        {
            m_Button_Buy.gameObject.SetActive(show);
            m_ButtonText.GetComponent<Renderer>().enabled = show;
        }
        else
        {
            m_Button_Buy.gameObject.SetActive(show);
            m_ButtonText.GetComponent<Renderer>().enabled = show;
        }
    }
}
