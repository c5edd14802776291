using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// Save-slot screen of the chosen profile, shown by the profile screen: lists the profile's slots,
/// starts a new game at a difficulty chosen on DifficultySelectionBar, continues a slot, changes a
/// slot's difficulty and deletes a slot through DeleteSaveGameConfirmationPrompt. The slots are
/// listed in the profile's XML; a slot's game is kept by PlayerInfo under CurrentSaveKey.
/// </summary>
public class SaveSlots : MonoBehaviour
{
	public static SaveSlots mSelf;

	/// <summary>
	/// Six levels; the value plus one is the level shown to the player.
	/// </summary>
	public enum Difficulty { Easy, Normal, hard, VeryHard, Extreme, Insane }

	public static Difficulty mCurrentDifficulty;

	/// <summary>
	/// Slot being played; empty while none is chosen.
	/// </summary>
	public static string mCurrentSaveSlotID = string.Empty;

	/// <summary>
	/// PlayerPrefs key of the current slot's game.
	/// </summary>
	public static string CurrentSaveKey
	{
		get { return GetSaveKey(Profiles.mCurrentProfile, mCurrentSaveSlotID); }
	}

	public static string GetSaveKey(string profile, string saveSlotID)
	{
		return "SaveSlot_" + profile + "_" + saveSlotID;
	}

	// per slot a continue, a difficulty and a delete button, placed from the prefabs' positions
	// down by m_RowSpacing
	public Clickable3DObject m_SlotButtonPrefab;
	public Clickable3DObject m_DifficultyButtonPrefab;
	public Clickable3DObject m_DeleteButtonPrefab;
	public Vector3 m_RowSpacing = new Vector3(0f, -0.3f, 0f);

	// parent of the list and the new and back buttons; hidden while a dialog is open
	public GameObject m_ButtonGroup;
	public Clickable3DObject m_ButtonNew;
	public Clickable3DObject m_ButtonBack;
	public TextMesh m_Heading;

	public DeleteSaveGameConfirmationPrompt m_DeletePrompt;

	List<Clickable3DObject> m_Buttons = new List<Clickable3DObject>();
	List<string> m_ButtonSlotIDs = new List<string>();

	void Awake()
	{
		mSelf = this;
		m_ButtonNew.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_ButtonNew_OnMouseUp);
		m_ButtonBack.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_ButtonBack_OnMouseUp);
	}

	void OnDestroy()
	{
		mSelf = null;
	}

	void Start()
	{
		// Subscribed in Start, when the difficulty bar has woken whatever the scene's order.
		DifficultySelectionBar.mSelf.OnDifficultySelected += new DifficultySelectionBar.OnDifficultySelected_EventHandler(DifficultySelectionBar_OnDifficultySelected);
		DifficultySelectionBar.mSelf.OnDifficultySelectionCancelled += new DifficultySelectionBar.OnDifficultySelectionCancelled_EventHandler(DifficultySelectionBar_OnDifficultySelectionCancelled);
		m_DeletePrompt.gameObject.SetActive(false);
	}

	/// <summary>
	/// Shows the current profile's slots.
	/// </summary>
	public void Initialize()
	{
		m_Heading.text = Profiles.mCurrentProfile;
		LoadSaveSlots();
	}

	/// <summary>
	/// Rebuilds the slot list and shows it again.
	/// </summary>
	public void LoadSaveSlots()
	{
		for (int i = 0; i < m_Buttons.Count; i++)
			Destroy(m_Buttons[i].gameObject);
		m_Buttons.Clear();
		m_ButtonSlotIDs.Clear();

		m_ButtonGroup.SetActive(true);

		XmlNode profile = Profiles.GetProfileNode(Profiles.LoadDocument(), Profiles.mCurrentProfile);
		if (profile == null)
			return;

		XmlNodeList slots = profile.SelectNodes("SaveSlot");
		for (int i = 0; i < slots.Count; i++)
		{
			string id = SharedCode.GetAttributeValue(slots[i], "id");

			CreateButton(m_SlotButtonPrefab, i, id).m_Text.text = "Save Slot " + id;
			CreateButton(m_DifficultyButtonPrefab, i, id);
			CreateButton(m_DeleteButtonPrefab, i, id);
		}
	}

	Clickable3DObject CreateButton(Clickable3DObject prefab, int row, string id)
	{
		Clickable3DObject button = Instantiate(prefab) as Clickable3DObject;
		button.transform.position = prefab.transform.position + m_RowSpacing * row;
		button.transform.parent = m_ButtonGroup.transform;
		button.gameObject.SetActive(true);
		button.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(SlotButton_OnMouseUp);
		// one id per button, so a button's index finds its slot
		m_Buttons.Add(button);
		m_ButtonSlotIDs.Add(id);
		return button;
	}

	void SlotButton_OnMouseUp(object sender, int fingerID)
	{
		int index = m_Buttons.IndexOf((Clickable3DObject)sender);
		string id = m_ButtonSlotIDs[index];

		// Buttons come in rows of three: continue, difficulty, delete.
		switch (index % 3)
		{
		case 0:
			mCurrentSaveSlotID = id;
			LevelManager.LoadPlayerInfo();
			StartGame();
			break;
		case 1:
			// The slot is loaded so the bar opens at its difficulty.
			mCurrentSaveSlotID = id;
			LevelManager.LoadPlayerInfo();
			m_ButtonGroup.SetActive(false);
			DifficultySelectionBar.mSelf.Show(mCurrentDifficulty, false);
			break;
		case 2:
			m_ButtonGroup.SetActive(false);
			m_DeletePrompt.Initialize(id, "Save Slot " + id);
			break;
		}
	}

	void m_ButtonNew_OnMouseUp(object sender, int fingerID)
	{
		m_ButtonGroup.SetActive(false);
		DifficultySelectionBar.mSelf.Show(Difficulty.Easy, true);
	}

	void m_ButtonBack_OnMouseUp(object sender, int fingerID)
	{
		gameObject.SetActive(false);
		Profiles.mSelf.gameObject.SetActive(true);
		Profiles.mSelf.LoadProfileButtons();
	}

	void DifficultySelectionBar_OnDifficultySelected(object sender, Difficulty selectedDifficulty, bool createNew)
	{
		if (createNew)
		{
			CreateSaveSlot(selectedDifficulty);

			// A profile that has not been through the tutorial starts there (see
			// PlayerInfo.SaveTutorialComplete); it leaves for the mission map.
			if (Profiles.GetProfileAttribute("TutorialComplete", "0") != "1")
			{
				MissionSpawnManager.mCurrentMission = MissionMap.Missions.Mission1;
				ScreenFade.mSelf.StartFadeOut("Tutorial", 1f);
				return;
			}

			StartGame();
		}
		else
		{
			// Resets the slot's stars and missions at the new difficulty.
			SharedCode.PlayerInfo.ResetToNewDifficulty(selectedDifficulty);
			LoadSaveSlots();
		}
	}

	/// <summary>
	/// Adds a slot to the current profile and makes it current, with a new game at the difficulty:
	/// the standard cannon and missile that the tutorial's crates hand out, fitted to weapon set 1
	/// as its equip lesson does (the tutorial itself saves nothing).
	/// </summary>
	public static void CreateSaveSlot(Difficulty difficulty)
	{
		XmlDocument doc = Profiles.LoadDocument();
		XmlNode profile = Profiles.GetProfileNode(doc, Profiles.mCurrentProfile);

		// The new slot's id is one past the highest in use.
		int id = 0;
		foreach (XmlNode slot in profile.SelectNodes("SaveSlot"))
			id = Mathf.Max(id, SharedCode.ParseInt(SharedCode.GetAttributeValue(slot, "id")));
		id++;

		XmlElement newSlot = doc.CreateElement("SaveSlot");
		newSlot.SetAttribute("id", id.ToString());
		profile.AppendChild(newSlot);
		Profiles.SaveDocument(doc);

		mCurrentSaveSlotID = id.ToString();
		mCurrentDifficulty = difficulty;
		LevelManager.mPlayerInfo = new SharedCode.PlayerInfo();
		LevelManager.mPlayerInfo.m_WeaponModifiers[(int)WeaponModWindow.WeaponSet.Set1, (int)WeaponButton.WeaponType.Warhead_Cannon_Standard] = 1;
		LevelManager.mPlayerInfo.m_WeaponModifiers[(int)WeaponModWindow.WeaponSet.Set1, (int)WeaponButton.WeaponType.Warhead_Missile_Standard] = 1;
		LevelManager.mPlayerInfo.Save(false);
	}

	void DifficultySelectionBar_OnDifficultySelectionCancelled(object sender)
	{
		LoadSaveSlots();
	}

	void StartGame()
	{
		ScreenFade.mSelf.StartFadeOut("MissionMap", 1f);
	}

	/// <summary>
	/// Removes the slot from the current profile with its saved game.
	/// </summary>
	public void DeleteSaveSlot(string id)
	{
		XmlDocument doc = Profiles.LoadDocument();
		XmlNode profile = Profiles.GetProfileNode(doc, Profiles.mCurrentProfile);

		foreach (XmlNode slot in profile.SelectNodes("SaveSlot"))
		{
			if (SharedCode.GetAttributeValue(slot, "id") == id)
			{
				profile.RemoveChild(slot);
				break;
			}
		}
		Profiles.SaveDocument(doc);

		PlayerPrefs.DeleteKey(GetSaveKey(Profiles.mCurrentProfile, id));
	}
}
