/*
 * Describes one add-in in a dialog and starts its in-app purchase through the billing backend
 * chosen in AppGlobal. Show stores the add-in type and activates the dialog. For Amazon outside
 * read-only mode it goes straight to StartBuy; otherwise it fills the title and types a
 * word-wrapped details caption, and once that typing finishes, the note is filled in. StartBuy
 * logs the attempt and then completes the purchase directly in the editor. Elsewhere it launches
 * the Amazon or Google Play purchase when billing is initialized, or shows an error caption if
 * not. It hides the dialog in each case.
 */
using UnityEngine;
using static SharedCode;

public class AddInPurchaseDialog : MonoBehaviour
{
    public static AddInPurchaseDialog mSelf;

    public TextMesh m_Title;
    public TypingText m_Caption;
    public TypingText m_Note;

    public Clickable3DObject m_BuyButton;
    public Clickable3DObject m_CloseButton;

    public AudioClip m_OpenDialog;
    public AudioClip m_CloseDialog;

    AddInsWindow.AddInType m_Type;

    void Awake()
    {
        mSelf = this;
        m_BuyButton.OnMouseUp += m_BuyButton_OnMouseUp;
        m_CloseButton.OnMouseUp += m_CloseButton_OnMouseUp;
        // The note is filled only after the caption finishes typing, so the two texts appear one
        // after the other.
        m_Caption.OnTypingComplete += m_Caption_OnTypingComplete;
    }

    void m_Caption_OnTypingComplete(TypingText sender)
    {
        m_Note.SetText(FormatCaption(AddInsWindow.GetItemNote(m_Type),45));
    }

    void m_CloseButton_OnMouseUp(object sender, int fingerID)
    {
        Audio_CloseDialog();
        Hide();
    }

    // audio
    void Audio_OpenDialog()
    {
        // Sounds play only when a clip is assigned and sound is on in the game options.
        if (m_OpenDialog != null && SharedCode.GameOptions.mSoundOn)
        {
            AudioSource.PlayClipAtPoint(m_OpenDialog, Vector3.zero, SharedCode.GameOptions.SoundVolume);
        }
    }

    // audio
    void Audio_CloseDialog()
    {
        if (m_CloseDialog != null && SharedCode.GameOptions.mSoundOn)
        {
            AudioSource.PlayClipAtPoint(m_CloseDialog, Vector3.zero, SharedCode.GameOptions.SoundVolume);
        }
    }

    void m_BuyButton_OnMouseUp(object sender, int fingerID)
    {
        StartBuy();
    }

    public void StartBuy()
    {
        AddIns.LogPurchaseAttempt(m_Type);

        string addInName = AddInsWindowItem.GetTypeName(m_Type);
        try
        {
            // In the editor no store is contacted: HandlePurchase is called directly with the
            // add-in name.
            if (Application.isEditor)
            {
                AddInsTileWindow.HandlePurchase(addInName, 1, string.Empty);
                Hide();
            }
            else
            {
                // A billing method other than Amazon or Android matches no case, so no purchase is
                // started, but the dialog is still hidden below.
                switch (AppGlobal.mBillingMethod)
                {
                    case AddInsOverlay.BillingMethod.Amazon:                        
                        if (AddInsWindow.mIsBillingInitialized)
                        {
                            AmazonIAP.initiatePurchaseRequest(addInName);
                            AddIns.LogEvent("Amazon purchaseProduct Launched", addInName);
                        }
                        else
                        {
                            EventCaption.mSelf.Show("Could not connect to the marketplace!", Color.red);
                            AddIns.LogEvent("Amazon not initialized", addInName);
                        }
                        break;

                    case AddInsOverlay.BillingMethod.Android:
                        if (AddInsWindow.mIsBillingInitialized)
                        {
                            GoogleIAB.purchaseProduct(addInName, AddIns.Payload);
                            AddIns.LogEvent("Android purchaseProduct Launched", addInName);
                        }
                        else
                        {
                            EventCaption.mSelf.Show("Could not connect to the marketplace!", Color.red);
                            AddIns.LogEvent("Android not initialized", addInName);
                        }
                        break;                    
                }

                Hide();
            }
        }
        catch (System.Exception ex)
        {
            AddIns.LogEvent("AddInPurchaseDialog.m_BuyButton_OnMouseUp Exception: " + addInName, ex.Message);
            // Any exception from the store calls is logged with the add-in name and closes the
            // dialog instead of leaving it open.
            Hide();
        }
    }

    void Start()
    {
        m_Caption.SetText(string.Empty, true);
        m_Note.SetText(string.Empty, true);
        m_Title.text = string.Empty;
    }

	// Update is called once per frame
	void Update () {
	
	}

    public void Hide()
    {
        gameObject.SetActive(false);        
    }

    public void Show(AddInsWindow.AddInType type, bool readOnly)
    {
        m_Type = type;        

        gameObject.SetActive(true);

        // With Amazon the store's own purchase screen replaces this dialog, so none of the
        // dialog's texts are set.
        if (AppGlobal.mBillingMethod == AddInsOverlay.BillingMethod.Amazon && !readOnly)
        {
            // immediately initiate purchase with Amazon
            StartBuy();
        }
        else
        {
            Audio_OpenDialog();

            m_Title.text = AddInsWindow.GetItemTitle(type);

            m_BuyButton.enabled = m_CloseButton.enabled = true;
            // In read-only mode the dialog only describes the add-in, because the buy button is
            // hidden.
            m_BuyButton.gameObject.SetActive(!readOnly);

            // The old note is cleared first so it doesn't stay on screen while the new caption
            // types.
            m_Note.SetText(string.Empty, true);
            m_Caption.SetText(FormatCaption(AddInsWindow.GetItemDetails(m_Type),40));
        }        
    }

    /// <summary>
    /// Splits on spaces and counts only word characters, not spaces, toward each line. Reaching the
    /// limit puts a newline before the current word and restarts the count at that word's length. A
    /// word that already contains a newline resets the count to 0 without adding another. Example
    /// with limit 10 on "alpha beta gamma": 5, 9, then 14 gives "alpha beta \ngamma ". A first word
    /// at or over the limit starts with a newline, and every word, including the last, is followed
    /// by a space.
    /// </summary>
    string FormatCaption(string caption, int limit)
    {
        string orgCaption = string.Empty;

        string[] words = caption.Split(new string[] { " " }, System.StringSplitOptions.None);

        int lineLength = 0;
        for (int i = 0; i < words.Length; i++)
        {
            lineLength += words[i].Length;
            if (lineLength >= limit || words[i].Contains("\n"))
            {
                lineLength = 0;

                if (!words[i].Contains("\n"))
                {
                    orgCaption += "\n";
                    // The word opening the new line counts toward it.
                    lineLength = words[i].Length;
                }
            }

            orgCaption += words[i] + " ";
        }
        
        return orgCaption;
    }
}
