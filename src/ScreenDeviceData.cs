/*
 * Runs a screen where a member account signs in, its registered devices are listed, this device
 * can be registered, and a confirmed prompt starts a restore from a device. The signed-in user's
 * id and name persist as attributes on the root element of an XML document kept in PlayerPrefs.
 * Awake wires the buttons and creates the dialog and prompt, Start subscribes to their events and
 * the web events, then reuses any stored account. Web replies return through those events: a
 * device-list reply rebuilds the rows in LoadDevices, and a registration reply triggers a fresh
 * list request.
 */
using System.Xml;
using UnityEngine;
using static SharedCode;

public class ScreenDeviceData : MonoBehaviour
{
    //Constants
    private const string PrefsKey = "DeviceData";
    /// <summary>
    /// Vertical gap in world units between rows; with the first row at y = 1.0, the second sits at
    /// 0.5 and the third at 0.0.
    /// </summary>
    private const float ySpacing = 0.5f;
    
    //Static variables
    public static ScreenDeviceData mSelf;
    /// <summary>
    /// Scene loaded by Back; null or empty falls back to "Splash".
    /// </summary>
    public static string mReturnToScene = string.Empty;
    
    //Public variables
    public DeviceDataSignInDialog m_SignInDialogPrefab;
    public Clickable3DObject m_Button_SignIn;
    public Clickable3DObject m_Button_RegisterDevice;
    public Clickable3DObject m_Button_Back;
    public DeviceDataRow m_DatarowPrefab;
    public TextMesh m_RestoreStatus;
    public TextMesh m_Message;
    public ConfirmationPrompt m_ConfirmationPromptPrefab;
    public GameObject m_SignInMessage;
    public GameObject m_ErrorMessage;

    //Cached references
    private TextMesh m_ErrorMessageText;
    /// <summary>
    /// Rows built by LoadDevices; null when none exist, and destroyed and rebuilt on each load.
    /// </summary>
    private DeviceDataRow[] m_DeviceDataRows;

    //Private variables
    private int m_UserAccountID;
    private string m_UserName = string.Empty;
    /// <summary>
    /// Once the loaded row count reaches this, LoadDevices disables the register button.
    /// </summary>
    private int m_maxDevices = 5;

    void Awake()
    {
        mSelf = this;
        m_Button_SignIn.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_Button_SignIn_OnMouseUp);
        m_Button_RegisterDevice.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_Button_RegisterDevice_OnMouseUp);
        m_Button_Back.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_Button_Back_OnMouseUp);

        //Instantiate required objects from prefabs
        Instantiate(m_SignInDialogPrefab);       //The dialog stays hidden until it is needed.
        // Start subscribes to DeviceDataSignInDialog.mSelf and ConfirmationPrompt.mSelf, so both
        // instances have to exist by then.
        Instantiate(m_ConfirmationPromptPrefab); //This prompt stays hidden until it is needed

        m_ErrorMessageText = m_ErrorMessage.GetComponentInChildren<TextMesh>();

        m_Message.text = "This feature enables you to register up to 5 devices to your\n" +
                                    "Bright Harbor Studio member account. Save data from registered\n" +
                                    "devices can then be downloaded to a new device in the event\n" +
                                    "you've upgraded or lost the registered device.";
        
    }

    void m_Button_Back_OnMouseUp(object sender, int fingerID)
    {
        // Fades over one second.
        ScreenFade.mSelf.StartFadeOut((!string.IsNullOrEmpty(mReturnToScene) ? mReturnToScene : "Splash"), 1f);
    }

    void m_Button_SignIn_OnMouseUp(object sender, int fingerID)
    {
        // The button's own caption holds the signed-in state: SignInComplete sets it to "Sign
        // Out", and SignOutUser sets it back to "Sign In".
        if (m_Button_SignIn.m_Text.text == "Sign Out")
        {
            SignOutUser();
        }
        else
        {
            // The dialog's result returns through OnSignInComplete, subscribed in Start.
            DeviceDataSignInDialog.mSelf.Show(gameObject);
        }
    }

    void m_Button_RegisterDevice_OnMouseUp(object sender, int fingerID)
    {
        if (m_UserAccountID > 0)
        {
            // Completion arrives in mSelf_OnRegisterDeviceComplete, which refreshes the device
            // list.
            WebInterface.mSelf.StartRegisterDevice(m_UserAccountID);
        }
    }

    #region Static methods

    /// <summary>
    /// Reads the stored document, or a bare DeviceData root when the key is missing, sets one root
    /// attribute, and writes the whole document back; a stored value that is not well-formed XML
    /// makes LoadXml throw.
    /// </summary>
    public static void SetRootAttribute(string attribName, string value)
    {
        XmlDocument doc = new XmlDocument();
        string docData = PlayerPrefs.GetString(PrefsKey, "<DeviceData/>");

        if (!string.IsNullOrEmpty(docData))
        {
            doc.LoadXml(docData);
            SharedCode.SetAttributeValue(doc.DocumentElement, attribName, value, SharedCode.SetAttributeCondition.None_AllowBlank);
            PlayerPrefs.SetString(PrefsKey, doc.OuterXml);
        }
    }

    /// <summary>
    /// defaultValue is returned only when the stored string is empty; with a stored document, the
    /// result is whatever SharedCode.GetAttributeValue gives for the root element.
    /// </summary>
    public static string GetRootAttribute(string attribName, string defaultValue)
    {
        XmlDocument doc = new XmlDocument();
        string docData = PlayerPrefs.GetString(PrefsKey, "<DeviceData/>");

        if (!string.IsNullOrEmpty(docData))
        {
            doc.LoadXml(docData);
            return SharedCode.GetAttributeValue(doc.DocumentElement, attribName);
        }

        return defaultValue;
    }

    #endregion

    /// <summary>
    /// Static, so other code can read the stored account id without an instance of this screen.
    /// </summary>
    public static int UserAccountID
    {
        get
        {
            return SharedCode.ParseInt(GetRootAttribute("DeviceUserID", "0"));
        }
    }


    #region Scene methods

    /// <summary>
    /// Each -= with a new delegate removes the one added in Start, because delegates compare equal
    /// by target and method.
    /// </summary>
    void OnDestroy()
    {
        DeviceDataSignInDialog.mSelf.OnSignInComplete -= new DeviceDataSignInDialog.OnSignInComplete_EventHandler(mSelf_OnSignInComplete);
        WebInterface.mSelf.OnGetMemberDevicesComplete -= new WebInterface.GetMemberDevicesComplete_EventHandler(mSelf_OnGetMemberDevicesComplete);
        WebInterface.mSelf.OnRegisterDeviceComplete -= new WebInterface.OnRegisterDeviceComplete_EventHandler(mSelf_OnRegisterDeviceComplete);
        WebInterface.mSelf.OnCheckMemberDeviceIDComplete -= new WebInterface.OnCheckMemberDeviceIDComplete_EventHandler(mSelf_OnCheckMemberDeviceIDComplete);
        mSelf = null;
    }

    void Start()
    {
        DeviceDataSignInDialog.mSelf.OnSignInComplete += new DeviceDataSignInDialog.OnSignInComplete_EventHandler(mSelf_OnSignInComplete);
        WebInterface.mSelf.OnGetMemberDevicesComplete += new WebInterface.GetMemberDevicesComplete_EventHandler(mSelf_OnGetMemberDevicesComplete);
        WebInterface.mSelf.OnRegisterDeviceComplete += new WebInterface.OnRegisterDeviceComplete_EventHandler(mSelf_OnRegisterDeviceComplete);
        WebInterface.mSelf.OnCheckMemberDeviceIDComplete += new WebInterface.OnCheckMemberDeviceIDComplete_EventHandler(mSelf_OnCheckMemberDeviceIDComplete);
        ConfirmationPrompt.mSelf.OnResponse += new ConfirmationPrompt.OnResponse_EventHandler(mSelf_OnResponse);

        m_ErrorMessage.SetActive(false);

        // Restores the account remembered by an earlier sign-in.
        m_UserAccountID = SharedCode.ParseInt(GetRootAttribute("DeviceUserID", "0"));
        m_UserName = GetRootAttribute("DeviceUserName", string.Empty);

        // The answer arrives in mSelf_OnCheckMemberDeviceIDComplete.
        WebInterface.mSelf.StartCheckMemberDeviceID();

        // With a stored id above zero, this fetches the device list at once; with 0 it changes
        // nothing, and the sign-in message stays shown.
        SignInComplete(m_UserAccountID, m_UserName);
    }

    void mSelf_OnResponse(ConfirmationPrompt sender, bool cancelled)
    {
        if (!cancelled)
        {
            // The prompt's Args is unboxed as int, so whoever shows the prompt must store a boxed
            // int there, or the cast throws InvalidCastException.
            WebInterface.mSelf.StartRestoreDevice((int)sender.Args);
        }
    }

    void mSelf_OnCheckMemberDeviceIDComplete(int memberDeviceID)
    {
        // An id above zero means the web check found this device registered.
        if (memberDeviceID > 0)
        {
            m_RestoreStatus.text = "This device is registered.";
            m_RestoreStatus.GetComponent<Renderer>().material.color = Color.yellow;

            m_Button_RegisterDevice.enabled = false;
        }
        else
        {
            m_RestoreStatus.text = "This device has not been registered.";
            m_RestoreStatus.GetComponent<Renderer>().material.color = Color.red;
            m_Button_RegisterDevice.gameObject.SetActive(true);
        }
    }

    void mSelf_OnRegisterDeviceComplete(string response)
    {
        // The response text is not used; the list is fetched again so the new device appears.
        if (m_UserAccountID > 0)
        {
            WebInterface.mSelf.StartGetMemberDevices(m_UserAccountID);
        }
    }

    void mSelf_OnSignInComplete(DeviceDataSignInDialog sender, int userid, string username)
    {
        SignInComplete(userid, username);
    }

    void SignOutUser()
    {
        m_UserAccountID = 0;
        m_UserName = string.Empty;

        SetRootAttribute("DeviceUserID", "0");
        SetRootAttribute("DeviceUserName", string.Empty);

        m_Button_SignIn.m_Text.text = "Sign In";

        // An empty string only destroys the existing rows.
        LoadDevices(string.Empty);
    }

    /// <summary>
    /// With an id of zero or less, this just stores the values and leaves the saved attributes,
    /// caption and list untouched.
    /// </summary>
    void SignInComplete(int userID, string userName)
    {
        m_UserAccountID = userID;
        m_UserName = userName;

        if (m_UserAccountID > 0)
        {
            SetRootAttribute("DeviceUserID", m_UserAccountID.ToString());
            SetRootAttribute("DeviceUserName", m_UserName);

            WebInterface.mSelf.StartGetMemberDevices(m_UserAccountID);

            m_SignInMessage.SetActive(false);
            m_Button_SignIn.m_Text.text = "Sign Out";
        }
    }

    void mSelf_OnGetMemberDevicesComplete(string response)
    {
        LoadDevices(response);
    }

    /// <summary>
    /// Each child of the reply's root becomes one row, filled from its attributes. Any exception
    /// inside the try, including XML that will not parse, is caught, and the raw text is shown as
    /// an error.
    /// </summary>
    void LoadDevices(string xml)
    {
        try
        {
            // The rows shown go first; empty input leaves the list clear.
            if (m_DeviceDataRows != null && m_DeviceDataRows.Length > 0)
            {
                for (int i = 0; i < m_DeviceDataRows.Length; i++)
                {
                    DestroyObject(m_DeviceDataRows[i].gameObject);
                }

                m_DeviceDataRows = null;
            }

            if (!string.IsNullOrEmpty(xml))
            {
                XmlDocument doc = new XmlDocument();
                // Null means the parser resolves no external resources while loading the reply.
                doc.XmlResolver = null;
                doc.LoadXml(xml);

                if (doc.DocumentElement.ChildNodes.Count > 0)
                {
                    Vector3 rowSpawnPosition = Vector3.zero;
                    m_DeviceDataRows = new DeviceDataRow[doc.DocumentElement.ChildNodes.Count];

                    for (int i = 0; i < doc.DocumentElement.ChildNodes.Count; i++)
                    {
                        
                        m_DeviceDataRows[i] = Instantiate(m_DatarowPrefab) as DeviceDataRow;

                        m_DeviceDataRows[i].Show(
                            doc.DocumentElement.ChildNodes[i].GetAttributeValue_Int("IDMemberDevice"),
                            doc.DocumentElement.ChildNodes[i].GetAttributeValue("DeviceModel"),
                            doc.DocumentElement.ChildNodes[i].GetAttributeValue("LastUpdate"),
                            doc.DocumentElement.ChildNodes[i].GetAttributeValue("DeviceID"),
                            doc.DocumentElement.ChildNodes[i].GetAttributeValue("HasData").ParseBool(),
                            doc.DocumentElement.ChildNodes[i].GetAttributeValue_Int("InstallID")
                            );

                        // The first row keeps the position the prefab spawned at; each later row
                        // is placed ySpacing below the previous one.
                        if (i == 0)
                        {
                            rowSpawnPosition = m_DeviceDataRows[i].transform.position;
                        }
                        else
                        {
                            rowSpawnPosition.y -= ySpacing;
                            m_DeviceDataRows[i].transform.position = rowSpawnPosition;
                        }
                    }

                    // Example: five rows with the button enabled set the red status and disable
                    // it; four rows leave it as it was.
                    if (m_DeviceDataRows.Length >= m_maxDevices && m_Button_RegisterDevice.enabled)
                    {
                        m_RestoreStatus.text = "The maximum of " + m_maxDevices + " devices are already registered.";
                        m_RestoreStatus.GetComponent<Renderer>().material.color = Color.red;
                        m_Button_RegisterDevice.enabled = false;
                    }
                }

            }
        }
        catch
        {
            // A reply that is no device list is the server's message.
            ShowFailedMessage(xml);
        }
    }
    
    void OnEnable()
    {
        // Clears any earlier error each time the screen is enabled.
        m_ErrorMessage.SetActive(false);
    }

    /// <summary>
    /// Public, so code outside this screen can also show a failure text in the error panel.
    /// </summary>
    public void ShowFailedMessage(string message)
    {
        m_ErrorMessage.SetActive(true);
        m_ErrorMessageText.text = message;
    }

    void Update()
    {
    }
    #endregion
}
