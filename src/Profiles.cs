using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// Profile screen: lists the profiles kept on this device, creates one from the name typed on
/// InputScreen, deletes one through DeleteProfilePrompt and, when one is chosen, hands over to the
/// save-slot screen. Profiles are kept in PlayerPrefs as XML: attributes of the root element are
/// device-wide, each profile is a child element holding its own attributes and save slots.
/// </summary>
public class Profiles : MonoBehaviour
{
	public static Profiles mSelf;

	/// <summary>
	/// Name of the chosen profile; empty while none is chosen.
	/// </summary>
	public static string mCurrentProfile = string.Empty;

	const string PrefsKey = "Profiles";

	// one button per profile, placed from the prefab's position down by m_RowSpacing
	public Clickable3DObject m_ProfileButtonPrefab;
	public Clickable3DObject m_DeleteButtonPrefab;
	public Vector3 m_RowSpacing = new Vector3(0f, -0.3f, 0f);

	// parent of the list and the new-profile button; hidden while a dialog is open
	public GameObject m_ButtonGroup;
	public Clickable3DObject m_ButtonNew;

	public InputScreen m_InputScreen;
	public DeleteProfilePrompt m_DeleteProfilePrompt;
	public ErrorMessageDialog m_ErrorMessage;

	// screen shown once a profile is chosen
	public SaveSlots m_SaveSlots;

	List<Clickable3DObject> m_Buttons = new List<Clickable3DObject>();
	List<string> m_ButtonProfiles = new List<string>();

	void Awake()
	{
		mSelf = this;
		m_ButtonNew.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_ButtonNew_OnMouseUp);
	}

	void OnDestroy()
	{
		mSelf = null;
	}

	void Start()
	{
		m_DeleteProfilePrompt.gameObject.SetActive(false);
		m_ErrorMessage.gameObject.SetActive(false);
		ShowInput(false);
		LoadProfileButtons();
	}

	void m_ButtonNew_OnMouseUp(object sender, int fingerID)
	{
		ShowInput(true);
	}

	/// <summary>
	/// Shows the name entry (true) or the profile list (false).
	/// </summary>
	public void ShowInput(bool show)
	{
		// The typed value is cleared with the visible text, so an earlier name is not reused.
		if (show)
			m_InputScreen.Value = string.Empty;

		m_InputScreen.gameObject.SetActive(show);
		m_ButtonGroup.SetActive(!show);
	}

	/// <summary>
	/// Creates a profile from the name on the input screen; an empty name or one already taken is
	/// refused with a message.
	/// </summary>
	public void ValidateProfileName()
	{
		string name = m_InputScreen.Value.Trim();

		if (name == string.Empty)
		{
			m_ErrorMessage.Show("Please enter a profile name.");
			return;
		}

		XmlDocument doc = LoadDocument();
		if (GetProfileNode(doc, name) != null)
		{
			m_ErrorMessage.Show("A profile named \"" + name + "\" already exists.");
			return;
		}

		XmlElement profile = doc.CreateElement("Profile");
		profile.SetAttribute("name", name);
		doc.DocumentElement.AppendChild(profile);
		SaveDocument(doc);

		ShowInput(false);
		LoadProfileButtons();
	}

	/// <summary>
	/// Rebuilds the list: one button per profile, each with a delete button beside it.
	/// </summary>
	public void LoadProfileButtons()
	{
		for (int i = 0; i < m_Buttons.Count; i++)
			Destroy(m_Buttons[i].gameObject);
		m_Buttons.Clear();
		m_ButtonProfiles.Clear();

		m_ButtonGroup.SetActive(true);

		XmlNodeList profiles = LoadDocument().DocumentElement.SelectNodes("Profile");
		for (int i = 0; i < profiles.Count; i++)
		{
			string name = SharedCode.GetAttributeValue(profiles[i], "name");

			Clickable3DObject button = CreateButton(m_ProfileButtonPrefab, i, name);
			button.m_Text.text = name;
			button.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(ProfileButton_OnMouseUp);

			Clickable3DObject delete = CreateButton(m_DeleteButtonPrefab, i, name);
			delete.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(DeleteButton_OnMouseUp);
		}
	}

	Clickable3DObject CreateButton(Clickable3DObject prefab, int row, string name)
	{
		Clickable3DObject button = Instantiate(prefab) as Clickable3DObject;
		button.transform.position = prefab.transform.position + m_RowSpacing * row;
		button.transform.parent = m_ButtonGroup.transform;
		button.gameObject.SetActive(true);
		// one name per button, so a button's index finds its profile
		m_Buttons.Add(button);
		m_ButtonProfiles.Add(name);
		return button;
	}

	void ProfileButton_OnMouseUp(object sender, int fingerID)
	{
		mCurrentProfile = m_ButtonProfiles[m_Buttons.IndexOf((Clickable3DObject)sender)];

		gameObject.SetActive(false);
		m_SaveSlots.gameObject.SetActive(true);
		m_SaveSlots.Initialize();
	}

	void DeleteButton_OnMouseUp(object sender, int fingerID)
	{
		m_ButtonGroup.SetActive(false);
		m_DeleteProfilePrompt.Initialize(m_ButtonProfiles[m_Buttons.IndexOf((Clickable3DObject)sender)]);
	}

	/// <summary>
	/// Removes the profile and the saved games of its slots.
	/// </summary>
	public void DeleteProfile(string name)
	{
		XmlDocument doc = LoadDocument();
		XmlNode profile = GetProfileNode(doc, name);

		foreach (XmlNode slot in profile.SelectNodes("SaveSlot"))
			PlayerPrefs.DeleteKey(SaveSlots.GetSaveKey(name, SharedCode.GetAttributeValue(slot, "id")));

		doc.DocumentElement.RemoveChild(profile);
		SaveDocument(doc);
	}

	/// <summary>
	/// Keeps the leaderboard member signed in on this device.
	/// </summary>
	public static void SignInUserID(int userID, string userName)
	{
		SetRootAttribute("UserID", userID.ToString());
		SetRootAttribute("UserName", userName);
	}

	/// <summary>
	/// A device-wide value, or defaultValue when none is stored.
	/// </summary>
	public static string GetRootAttribute(string attribName, string defaultValue)
	{
		string value = SharedCode.GetAttributeValue(LoadDocument().DocumentElement, attribName);
		return string.IsNullOrEmpty(value) ? defaultValue : value;
	}

	public static void SetRootAttribute(string attribName, string value)
	{
		XmlDocument doc = LoadDocument();
		SharedCode.SetAttributeValue(doc.DocumentElement, attribName, value, SharedCode.SetAttributeCondition.None_AllowBlank);
		SaveDocument(doc);
	}

	/// <summary>
	/// A value kept with the current profile; nothing is kept while no profile is chosen.
	/// </summary>
	public static void SetProfileAttribute(string attribName, string value)
	{
		XmlDocument doc = LoadDocument();
		XmlNode profile = GetProfileNode(doc, mCurrentProfile);
		if (profile == null)
			return;

		SharedCode.SetAttributeValue(profile, attribName, value, SharedCode.SetAttributeCondition.None_AllowBlank);
		SaveDocument(doc);
	}

	/// <summary>
	/// A value kept with the current profile, or defaultValue when none is stored.
	/// </summary>
	public static string GetProfileAttribute(string attribName, string defaultValue)
	{
		XmlNode profile = GetProfileNode(LoadDocument(), mCurrentProfile);
		string value = profile != null ? SharedCode.GetAttributeValue(profile, attribName) : string.Empty;
		return string.IsNullOrEmpty(value) ? defaultValue : value;
	}

	public static XmlDocument LoadDocument()
	{
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(PlayerPrefs.GetString(PrefsKey, "<Profiles/>"));
		return doc;
	}

	public static void SaveDocument(XmlDocument doc)
	{
		PlayerPrefs.SetString(PrefsKey, doc.OuterXml);
		PlayerPrefs.Save();
	}

	public static XmlNode GetProfileNode(XmlDocument doc, string name)
	{
		foreach (XmlNode profile in doc.DocumentElement.SelectNodes("Profile"))
		{
			if (SharedCode.GetAttributeValue(profile, "name") == name)
				return profile;
		}
		return null;
	}
}
