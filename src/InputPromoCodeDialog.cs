/*
 * Shows a dialog where the player types a promo code, posts it to a web endpoint, and grants an
 * add-in when the reply passes a checksum. Awake wires the buttons and input field. Show hides the
 * parent screen, and the Ok button starts ValidateCode, which waits on the WWW request and passes
 * the reply text to ValidationResult. That method maps fixed reply words to error messages, or
 * splits a pipe-separated reply, checks it, saves the add-in and restores the parent screen. While
 * the error message is active, the button handlers return early and Update disables the text
 * field.
 */
using UnityEngine;
using System.Collections;

public class InputPromoCodeDialog : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; ValidationResult and the back button hide the dialog
    /// through this reference rather than through this.
    /// </summary>
    public static InputPromoCodeDialog mSelf;
    public Clickable3DObject m_BackButton;
    public Clickable3DObject m_OkButton;
    public Clickable3DObject m_TextFieldButton;
    public Clickable3DObject m_PromotionsShortcut;
    public TextMesh m_Heading;
    public TextMesh m_Description;
    public InputField m_TextField;
    public ErrorMessageDialog m_ErrorMessage;
    /// <summary>
    /// Hidden by Show and re-activated only after a successful validation; the back button leaves
    /// it inactive.
    /// </summary>
    private GameObject m_ParentScreen;
    public string m_CameraTag;

    void OnDestroy()
    {
        mSelf = null;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public delegate void OnValidateComplete_EventHandler(InputPromoCodeDialog sender, bool complete);
    /// <summary>
    /// Raised with true after a grant, and with false from the back button or from failures after
    /// the first switch in ValidationResult; replies caught by that switch return without raising
    /// it.
    /// </summary>
    public event OnValidateComplete_EventHandler OnValidateComplete;

    void Awake()
    {
        mSelf = this;
        m_BackButton.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_BackButton_OnMouseUp);
        m_OkButton.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_OkButton_OnMouseUp);
        m_TextFieldButton.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_TextFieldButton_OnMouseUp);
        m_PromotionsShortcut.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_PromotionsShortcut_OnMouseUp);
        m_TextField.InputComplete += new InputField.InputComplete_EventHandler(m_TextField_InputComplete);
    }

    private void m_PromotionsShortcut_OnMouseUp(object sender, int fingerID)
    {
        // Clicks are ignored while an error message is up, so the player must dismiss it first.
        if (m_ErrorMessage.gameObject.active == true)
            return;

        Application.OpenURL("http://www.game-studio.example/Promotions.aspx");
    }

    void m_OkButton_OnMouseUp(object sender, int TouchID)
    {
        Debug.Log(Time.time);

        if (m_ErrorMessage.gameObject.active == true)
            return;

        // A null or empty code sends no request.
        if (string.IsNullOrEmpty(m_TextField.m_Value) == false)
            StartCoroutine(ValidateCode(m_TextField.m_Value));
    }

    private void ValidationResult(string code, string codeSerialized, string result)
    {
        // Fixed reply words become messages and return at once; an empty reply text is reported as
        // a connection failure.
        switch (result)
        {
            case "Used":
                m_ErrorMessage.Show("The code has been used.");
                return;
            case "Invalid":
                m_ErrorMessage.Show("Invalid promo code.");
                return;
            case "":
                m_ErrorMessage.Show("Failed to contact the server.\nPlease check your connection or try again later.");
                return;
            case "Error":
                m_ErrorMessage.Show("An unknown error occurred when attempting to validate.\nPlease contact support.");
                return;
        }

        // Any other reply is split on '|' and is expected as three or more fields, or as
        // "Failed|message".
        string[] returnVals = result.Split('|');

        if (returnVals != null)
        {
            if (returnVals.Length >= 3)
            {
                //return vals are - (add-in id) | (add-in quantity) | (checksum)
                string addIn = returnVals[1];

                // The checksum is recomputed from the first two fields, the operating system
                // string and the serialized code, then compared with the third field; "A|B|X" is
                // accepted only when CreateSerial("A" + "B" + os + codeSerialized) equals "X".
                if (SharedCode.CreateSerial(returnVals[0] + returnVals[1] + SystemInfo.operatingSystem + codeSerialized) == returnVals[2])
                {
                    AddInsWindow.AddInType type = AddInsWindowItem.GetTypeForName(addIn);

                    // AddInType.Length serves as the no-match result of the name lookup.
                    if (type != AddInsWindow.AddInType.Length)
                    {
                        // The count rises by one whatever the second field holds, and is saved at
                        // once.
                        SharedCode.AddIns.IncreaseAddIn(type, 1);
                        SharedCode.AddIns.Save_Permanent();

                        if (EventCaption.mSelf != null)
                            EventCaption.mSelf.Show(AddInsWindow.GetItemTitle(type) + " Unlocked!", Color.green);

                        MusicController.PlayEffect(MusicController.EffectClip.AddInPurchaseComplete, SharedCode.GameOptions.SoundVolume);

                        mSelf.gameObject.SetActive(false);

                        if (m_ParentScreen != null)
                            m_ParentScreen.SetActive(true);

                        if (OnValidateComplete != null)
                            OnValidateComplete(this, true);

                        return;
                    }
                    else
                    {
                        //error - no permanent item found for serial
                        m_ErrorMessage.Show("The code is invalid.");
                    }
                }
                else
                {
                    //error - corrupt serial
                    m_ErrorMessage.Show("The code is invalid.");
                }
            }
            else if (returnVals.Length == 2 && returnVals[0] == "Failed")
            {
                //service failed
                m_ErrorMessage.Show(returnVals[1]);
            }
        }
        else
        {
            m_ErrorMessage.Show("The code is invalid.");
        }

        // Short replies that are neither three fields nor "Failed|message" show no message but
        // still raise false here.
        if (OnValidateComplete != null)
            OnValidateComplete(this, false);
    }

    void m_TextField_InputComplete(InputField sender, string text)
    {
        // Copies the finished text onto the button label so the entered code stays visible.
        m_TextFieldButton.m_Text.text = text;
    }

    void m_TextFieldButton_OnMouseUp(object sender, int TouchID)
    {
        if (m_ErrorMessage.gameObject.active == true)
            return;

        m_TextField.Show(ref m_TextFieldButton.m_Text);
    }

    void m_BackButton_OnMouseUp(object sender, int TouchID)
    {
        if (m_ErrorMessage.gameObject.active == true)
            return;

        mSelf.gameObject.SetActive(false);

        if (OnValidateComplete != null)
            OnValidateComplete(this, false);
    }

    void Start()
    {
        // Sends the camera tag to every child component with a SetCameraForTag handler; an empty
        // tag skips this.
        if (m_CameraTag != string.Empty)
            gameObject.BroadcastMessage("SetCameraForTag", m_CameraTag, SendMessageOptions.DontRequireReceiver);

        // The dialog starts hidden; callers open it through Show.
        Hide();
    }

    public void Show(GameObject parentScreen)
    {
        gameObject.SetActive(true);
        // Each Show clears any error message left from an earlier attempt.
        m_ErrorMessage.gameObject.SetActive(false);
        m_ParentScreen = parentScreen;

        if (m_ParentScreen != null)
            m_ParentScreen.SetActive(false);
    }

	private IEnumerator ValidateCode(string code)
	{
        // Computed once so the vser field sent and the value used in the checksum check are the
        // same.
        string codeSerialized = SharedCode.CreateSerial(code);

        WWWForm frm = new WWWForm();
        WebInterface.AppendStandardParams(ref frm);

        frm.AddField("act", "ValidatePromoCode");
        frm.AddField("vser", codeSerialized);
        frm.AddField("vcode", code);
        
        WWW w = new WWW(SharedCode.TELLEREN_Data, frm);

        // Suspends the coroutine until the request finishes; w.text is read only afterwards.
        yield return w;

        ValidationResult(code, codeSerialized, w.text);
	}

    void Update()
    {
        if (m_ErrorMessage.gameObject.activeSelf == true)
        {
            m_TextField.enabled = false;
        }
        else 
        {
            if (m_TextField.enabled == false)
                m_TextField.enabled = true;
        }
    }

    private bool IsCharIgnored(char c)
    {
        return ("|,./;'[]\\<>?:\"{}!@#$%^&*()-=_+ ").Contains(c.ToString());
    }
}
