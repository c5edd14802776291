using System;
using System.Collections;
using System.Xml;
using UnityEngine;

/// <summary>
/// Talks to the data server: every request is a form POST to SharedCode.TELLEREN_Data whose "act"
/// field names the action. The first scene holds it and it is kept across scenes.
/// </summary>
public class WebInterface : MonoBehaviour {

	//Constants
	private const string FailedToContact = "Failed to contact the server.\nPlease check your connection or try again later.";

	/// <summary>
	/// The PlayerPrefs string listing the profiles and their save slots; it and each slot's key
	/// make up a device's save data. Add-in counts are not among them, so a restore never grants
	/// an add-in.
	/// </summary>
	private const string ProfilesKey = "Profiles";
	private const string SaveSlotKeyPrefix = "SaveSlot_";

	//Static variables
	public static WebInterface mSelf;

	public delegate void OnCheckMemberDeviceIDComplete_EventHandler(int memberDeviceID);
	public event OnCheckMemberDeviceIDComplete_EventHandler OnCheckMemberDeviceIDComplete;

	public delegate void GetMemberDevicesComplete_EventHandler(string response);
	public event GetMemberDevicesComplete_EventHandler OnGetMemberDevicesComplete;

	public delegate void OnRegisterDeviceComplete_EventHandler(string response);
	public event OnRegisterDeviceComplete_EventHandler OnRegisterDeviceComplete;

	//Private variables
	/// <summary>
	/// Frames and seconds counted since the last FPS reading was sent.
	/// </summary>
	private int m_FrameCount;
	private float m_FrameTime;

	void Awake()
	{
		mSelf = this;
		DontDestroyOnLoad(gameObject);
	}

	void Update()
	{
		m_FrameCount++;
		m_FrameTime += Time.deltaTime;
	}

	/// <summary>
	/// The fields every request carries: the same device, install and game values the support page
	/// is opened with. The promo code reply is checked against "dif".
	/// </summary>
	public static void AppendStandardParams(ref WWWForm frm)
	{
		frm.AddField("did", SystemInfo.deviceUniqueIdentifier);
		frm.AddField("inid", AppGlobal.InstallID);
		frm.AddField("sid", SharedCode.CreateSerial(AppGlobal.InstallID + ":" + SharedCode.mGameID));
		frm.AddField("dif", SystemInfo.operatingSystem);
		frm.AddField("gid", SharedCode.mGameID);
	}

	private static WWWForm CreateForm(string action)
	{
		WWWForm frm = new WWWForm();
		AppendStandardParams(ref frm);
		frm.AddField("act", action);
		return frm;
	}

	/// <summary>
	/// Posts the form; the handler gets the finished request (text is empty when the server could
	/// not be reached).
	/// </summary>
	private IEnumerator Post(WWWForm frm, Action<WWW> handler)
	{
		WWW w = new WWW(SharedCode.TELLEREN_Data, frm);

		yield return w;

		if (handler != null)
			handler(w);
	}

	#region Reports

	public static void StartUploadError(Exception ex)
	{
		if (mSelf == null)
			return;

		WWWForm frm = CreateForm("UploadError");
		frm.AddField("err", ex.ToString());
		mSelf.StartCoroutine(mSelf.Post(frm, null));
	}

	/// <summary>
	/// Sends the average frame rate of the scene being left; called as each scene is unloaded.
	/// </summary>
	public static void StartUploadFPSReading()
	{
		if (mSelf == null || mSelf.m_FrameTime <= 0f)
			return;

		WWWForm frm = CreateForm("UploadFPS");
		frm.AddField("scene", Application.loadedLevelName);
		frm.AddField("fps", (mSelf.m_FrameCount / mSelf.m_FrameTime).ToString("0.0", System.Globalization.CultureInfo.InvariantCulture));
		mSelf.m_FrameCount = 0;
		mSelf.m_FrameTime = 0f;
		mSelf.StartCoroutine(mSelf.Post(frm, null));
	}

	/// <summary>
	/// Sends the totals waiting since the last upload for the signed-in member; "OK" clears them.
	/// Without a member they keep waiting.
	/// </summary>
	public void StartUploadLeaderboardScores()
	{
		string userID = Profiles.GetRootAttribute("UserID", "0");
		if (SharedCode.ParseInt(userID) <= 0)
			return;

		WWWForm frm = CreateForm("UploadLeaderboardScores");
		frm.AddField("UID", userID);

		string values = string.Empty;
		foreach (SharedCode.LeaderBoardStats.StatType type in Enum.GetValues(typeof(SharedCode.LeaderBoardStats.StatType)))
		{
			string value = SharedCode.LeaderBoardStats.GetValue(type).ToString(System.Globalization.CultureInfo.InvariantCulture);
			frm.AddField(type.ToString(), value);
			values += value;
		}
		frm.AddField("ser", SharedCode.CreateSerial(userID + values));

		StartCoroutine(Post(frm, delegate(WWW w)
		{
			if (w.text == "OK")
				SharedCode.LeaderBoardStats.UploadComplete();
		}));
	}

	#endregion

	#region Purchases

	/// <summary>
	/// Sends the receipts the store keeps waiting; the reply goes to StoreKitValidationDialog.
	/// </summary>
	public void StartValidateReceipts()
	{
		WWWForm frm = CreateForm("ValidateReceipts");
		frm.AddField("receipts", AddInsOverlay.PendingReceipts);

		StartCoroutine(Post(frm, delegate(WWW w)
		{
			StoreKitValidationDialog.HandleValdationResponse(w.text);
		}));
	}

	#endregion

	#region Member devices

	/// <summary>
	/// Asks which member device this device is registered as; 0 when it is not.
	/// </summary>
	public void StartCheckMemberDeviceID()
	{
		StartCoroutine(Post(CreateForm("CheckMemberDeviceID"), delegate(WWW w)
		{
			if (ShowDeviceError(w))
				return;

			if (OnCheckMemberDeviceIDComplete != null)
				OnCheckMemberDeviceIDComplete(SharedCode.ParseInt(w.text));
		}));
	}

	/// <summary>
	/// The reply is the member's device list as XML, one element per device.
	/// </summary>
	public void StartGetMemberDevices(int userID)
	{
		WWWForm frm = CreateForm("GetMemberDevices");
		frm.AddField("UID", userID);

		StartCoroutine(Post(frm, delegate(WWW w)
		{
			if (ShowDeviceError(w))
				return;

			if (OnGetMemberDevicesComplete != null)
				OnGetMemberDevicesComplete(w.text);
		}));
	}

	/// <summary>
	/// Registers this device with the member, with its current save data; "OK" when done,
	/// otherwise the server's message.
	/// </summary>
	public void StartRegisterDevice(int userID)
	{
		WWWForm frm = CreateForm("RegisterDevice");
		frm.AddField("UID", userID);
		frm.AddField("model", SystemInfo.deviceModel);
		frm.AddField("data", GetSaveData());

		StartCoroutine(Post(frm, delegate(WWW w)
		{
			if (ShowDeviceError(w))
				return;

			if (w.text != "OK" && ScreenDeviceData.mSelf != null)
				ScreenDeviceData.mSelf.ShowFailedMessage(w.text);

			if (OnRegisterDeviceComplete != null)
				OnRegisterDeviceComplete(w.text);
		}));
	}

	/// <summary>
	/// Replaces this device's save data with the one the member device uploaded.
	/// </summary>
	public void StartRestoreDevice(int memberDeviceID)
	{
		WWWForm frm = CreateForm("RestoreDevice");
		frm.AddField("UID", ScreenDeviceData.UserAccountID);
		frm.AddField("IDMemberDevice", memberDeviceID);

		StartCoroutine(Post(frm, delegate(WWW w)
		{
			if (ShowDeviceError(w))
				return;

			if (!w.text.StartsWith("<SaveData"))
			{
				if (ScreenDeviceData.mSelf != null)
					ScreenDeviceData.mSelf.ShowFailedMessage(w.text);
				return;
			}

			SetSaveData(w.text);

			if (ScreenDeviceData.mSelf != null)
			{
				ScreenDeviceData.mSelf.m_RestoreStatus.text = "The save data has been restored.";
				ScreenDeviceData.mSelf.m_RestoreStatus.GetComponent<Renderer>().material.color = Color.green;
			}
		}));
	}

	/// <summary>
	/// Shows the devices screen's error when the server could not be reached; true if it did.
	/// </summary>
	bool ShowDeviceError(WWW w)
	{
		if (!string.IsNullOrEmpty(w.error) || string.IsNullOrEmpty(w.text))
		{
			if (ScreenDeviceData.mSelf != null)
				ScreenDeviceData.mSelf.ShowFailedMessage(FailedToContact);
			return true;
		}
		return false;
	}

	/// <summary>
	/// The profiles and every save slot they list, as &lt;SaveData&gt;&lt;Pref Key Value/&gt;...
	/// </summary>
	static string GetSaveData()
	{
		XmlDocument doc = new XmlDocument();
		doc.AppendChild(doc.CreateElement("SaveData"));

		string profiles = PlayerPrefs.GetString(ProfilesKey, string.Empty);
		if (!string.IsNullOrEmpty(profiles))
		{
			AddSaveData(doc, ProfilesKey);

			XmlDocument profilesDoc = new XmlDocument();
			profilesDoc.LoadXml(profiles);
			foreach (XmlNode slot in profilesDoc.SelectNodes("/Profiles/Profile/SaveSlot"))
			{
				AddSaveData(doc, SaveSlotKeyPrefix + slot.ParentNode.GetAttributeValue("name") + "_" + slot.GetAttributeValue("id"));
			}
		}

		return doc.OuterXml;
	}

	static void AddSaveData(XmlDocument doc, string key)
	{
		XmlElement pref = doc.CreateElement("Pref");
		pref.SetAttribute("Key", key);
		pref.SetAttribute("Value", PlayerPrefs.GetString(key, string.Empty));
		doc.DocumentElement.AppendChild(pref);
	}

	static void SetSaveData(string xml)
	{
		XmlDocument doc = new XmlDocument();
		doc.XmlResolver = null;
		doc.LoadXml(xml);

		foreach (XmlNode pref in doc.DocumentElement.ChildNodes)
		{
			string key = pref.GetAttributeValue("Key");
			// Only the profiles and save slots are written, whatever the reply holds.
			if (key == ProfilesKey || key.StartsWith(SaveSlotKeyPrefix))
				PlayerPrefs.SetString(key, pref.GetAttributeValue("Value"));
		}

		PlayerPrefs.Save();
	}

	#endregion
}
