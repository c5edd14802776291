using System;
using System.Globalization;
using System.Xml;
using UnityEngine;

public static partial class SharedCode
{
	/// <summary>
	/// The player's progress in the current save slot. All of a slot is one XML text in
	/// PlayerPrefs under SaveSlots.CurrentSaveKey: the root &lt;SaveSlot&gt; carries the fields below
	/// and the slot's difficulty, and one &lt;Mission ID="Mission3"&gt; child per completed mission
	/// carries its best stars and the value shown with them per MissionMapStarRow.RowType
	/// (attributes "StarsHealth", "ValueHealth", "StarsTime", ...).
	/// </summary>
	public class PlayerInfo
	{
		public int m_Gold;
		/// <summary>
		/// Gold the inventory's gold caption is still counting towards; it is never saved.
		/// </summary>
		public int m_UnappliedGold;
		public int m_Lives = 3;
		public int m_Level = 1;
		public int m_AttributePoints;
		public int m_ExperienceThisLevel;
		public int m_ExperienceToNextLevel = 100;
		public int m_ExperienceTotalCurrent;
		/// <summary>
		/// Each level needs this many times the experience of the one before.
		/// </summary>
		public float m_ExperienceMultiplier = 1.5f;
		public int m_AdditionalArmorBlocks;
		public int m_AdditionalHealthBlocks;
		public int m_AdditionalShieldDuration;
		public int m_AdditionalBarter;
		public int m_AdditionalFortune;
		public int m_AdditionalGunnerDuration;
		/// <summary>
		/// Mission index; -1 when none is completed yet.
		/// </summary>
		public int m_HighestMissionCompleted = -1;
		public int m_LastMissionPlayed;
		public int m_TotalMissionsCompleted;
		public float m_TotalPlaytime;
		/// <summary>
		/// Items owned and not equipped, by WeaponButton.WeaponType.
		/// </summary>
		public int[] m_WeaponItems;
		/// <summary>
		/// Items equipped, by weapon set and WeaponButton.WeaponType.
		/// </summary>
		public int[,] m_WeaponModifiers;
		public WeaponModWindow.WeaponSet m_CurrentWeaponSet;

		/// <summary>
		/// The part of the totals above that is already stored; SaveCumulativeStats adds only what
		/// came since, so a checkpoint's older copy never lowers the stored totals.
		/// </summary>
		float m_StoredPlaytime;
		int m_StoredMissionsCompleted;

		public PlayerInfo()
		{
			m_WeaponItems = new int[(int)WeaponButton.WeaponType.LENGTH];
			m_WeaponModifiers = new int[(int)WeaponModWindow.WeaponSet.Length, (int)WeaponButton.WeaponType.LENGTH];
		}

		/// <summary>
		/// Fortune points spent as a share of the most that can be spent (0..1), plus the ship's
		/// fortune boosters.
		/// </summary>
		public float FortuneFilled
		{
			get
			{
				return m_AdditionalFortune / (float)(AttributeLineBlockRow.MaxItems(AttributeLine.AttributeType.Fortune) - AttributeLine.DefaultItems(AttributeLine.AttributeType.Fortune))
					+ (PlayerShip.mSelf != null ? PlayerShip.mSelf.m_FortuneBoost : 0f);
			}
		}

		/// <summary>
		/// Total experience at which the next level is reached.
		/// </summary>
		public int TotalExperinceToNextLevel
		{
			get { return m_ExperienceTotalCurrent - m_ExperienceThisLevel + m_ExperienceToNextLevel; }
		}

		public void IncrementGold(int gold)
		{
			m_Gold += gold;
		}

		/// <summary>
		/// Replaces target with a copy of this one (arrays included).
		/// </summary>
		public void CopyTo(ref PlayerInfo target)
		{
			target = (PlayerInfo)MemberwiseClone();
			target.m_WeaponItems = (int[])m_WeaponItems.Clone();
			target.m_WeaponModifiers = (int[,])m_WeaponModifiers.Clone();
			target.m_StoredPlaytime = m_TotalPlaytime;
			target.m_StoredMissionsCompleted = m_TotalMissionsCompleted;
		}

		/// <summary>
		/// Reads the current slot and its difficulty (SaveSlots.mCurrentDifficulty); what the slot
		/// does not hold keeps its new-player value.
		/// </summary>
		public void Load()
		{
			XmlNode root = LoadDocument().DocumentElement;

			SaveSlots.Difficulty difficulty;
			if (Enum.TryParse(root.GetAttributeValue("Difficulty"), out difficulty))
				SaveSlots.mCurrentDifficulty = difficulty;

			m_Gold = ReadInt(root, "Gold", m_Gold);
			m_Lives = ReadInt(root, "Lives", m_Lives);
			m_Level = ReadInt(root, "Level", m_Level);
			m_AttributePoints = ReadInt(root, "AttributePoints", m_AttributePoints);
			m_ExperienceThisLevel = ReadInt(root, "ExperienceThisLevel", m_ExperienceThisLevel);
			m_ExperienceToNextLevel = ReadInt(root, "ExperienceToNextLevel", m_ExperienceToNextLevel);
			m_ExperienceTotalCurrent = ReadInt(root, "ExperienceTotalCurrent", m_ExperienceTotalCurrent);
			m_ExperienceMultiplier = ReadFloat(root, "ExperienceMultiplier", m_ExperienceMultiplier);
			m_AdditionalArmorBlocks = ReadInt(root, "AdditionalArmorBlocks", m_AdditionalArmorBlocks);
			m_AdditionalHealthBlocks = ReadInt(root, "AdditionalHealthBlocks", m_AdditionalHealthBlocks);
			m_AdditionalShieldDuration = ReadInt(root, "AdditionalShieldDuration", m_AdditionalShieldDuration);
			m_AdditionalBarter = ReadInt(root, "AdditionalBarter", m_AdditionalBarter);
			m_AdditionalFortune = ReadInt(root, "AdditionalFortune", m_AdditionalFortune);
			m_AdditionalGunnerDuration = ReadInt(root, "AdditionalGunnerDuration", m_AdditionalGunnerDuration);
			m_HighestMissionCompleted = ReadInt(root, "HighestMissionCompleted", m_HighestMissionCompleted);
			m_LastMissionPlayed = ReadInt(root, "LastMissionPlayed", m_LastMissionPlayed);
			m_TotalMissionsCompleted = ReadInt(root, "TotalMissionsCompleted", m_TotalMissionsCompleted);
			m_TotalPlaytime = ReadFloat(root, "TotalPlaytime", m_TotalPlaytime);
			m_CurrentWeaponSet = (WeaponModWindow.WeaponSet)ReadInt(root, "CurrentWeaponSet", (int)m_CurrentWeaponSet);

			string[] items = root.GetAttributeValue("WeaponItems").Split(',');
			for (int i = 0; i < items.Length && i < m_WeaponItems.Length; i++)
				m_WeaponItems[i] = ParseInt(items[i]);

			string[] sets = root.GetAttributeValue("WeaponModifiers").Split(';');
			for (int set = 0; set < sets.Length && set < m_WeaponModifiers.GetLength(0); set++)
			{
				string[] modifiers = sets[set].Split(',');
				for (int i = 0; i < modifiers.Length && i < m_WeaponModifiers.GetLength(1); i++)
					m_WeaponModifiers[set, i] = ParseInt(modifiers[i]);
			}

			m_StoredPlaytime = m_TotalPlaytime;
			m_StoredMissionsCompleted = m_TotalMissionsCompleted;
		}

		/// <summary>
		/// Stores everything in the current slot, with the slot's difficulty. After a completed
		/// mission it also keeps the mission's stars per row where they beat the stored ones.
		/// Add-ins used so far become final, as the progress they gave is now stored.
		/// </summary>
		public void Save(bool missionComplete)
		{
			XmlDocument doc = LoadDocument();
			XmlNode root = doc.DocumentElement;

			WriteCumulativeStats(root);

			Write(root, "Difficulty", SaveSlots.mCurrentDifficulty.ToString());
			Write(root, "Gold", m_Gold);
			Write(root, "Lives", m_Lives);
			Write(root, "Level", m_Level);
			Write(root, "AttributePoints", m_AttributePoints);
			Write(root, "ExperienceThisLevel", m_ExperienceThisLevel);
			Write(root, "ExperienceToNextLevel", m_ExperienceToNextLevel);
			Write(root, "ExperienceTotalCurrent", m_ExperienceTotalCurrent);
			Write(root, "ExperienceMultiplier", m_ExperienceMultiplier);
			Write(root, "AdditionalArmorBlocks", m_AdditionalArmorBlocks);
			Write(root, "AdditionalHealthBlocks", m_AdditionalHealthBlocks);
			Write(root, "AdditionalShieldDuration", m_AdditionalShieldDuration);
			Write(root, "AdditionalBarter", m_AdditionalBarter);
			Write(root, "AdditionalFortune", m_AdditionalFortune);
			Write(root, "AdditionalGunnerDuration", m_AdditionalGunnerDuration);
			Write(root, "HighestMissionCompleted", m_HighestMissionCompleted);
			Write(root, "LastMissionPlayed", m_LastMissionPlayed);
			Write(root, "CurrentWeaponSet", (int)m_CurrentWeaponSet);
			Write(root, "WeaponItems", string.Join(",", Array.ConvertAll(m_WeaponItems, item => item.ToString(CultureInfo.InvariantCulture))));

			string[] sets = new string[m_WeaponModifiers.GetLength(0)];
			for (int set = 0; set < sets.Length; set++)
			{
				string[] modifiers = new string[m_WeaponModifiers.GetLength(1)];
				for (int i = 0; i < modifiers.Length; i++)
					modifiers[i] = m_WeaponModifiers[set, i].ToString(CultureInfo.InvariantCulture);
				sets[set] = string.Join(",", modifiers);
			}
			Write(root, "WeaponModifiers", string.Join(";", sets));

			if (missionComplete)
				SaveMissionStats(doc);

			StoreDocument(doc);
			AddIns.SaveUsed();
		}

		/// <summary>
		/// Adds the play time and missions completed since they were last stored to the stored
		/// totals, leaving the rest of the slot as it was saved. Nothing is stored for the
		/// tutorial or when no slot is stored yet.
		/// </summary>
		public void SaveCumulativeStats()
		{
			if (LevelManager.IsTutorialLevel || !PlayerPrefs.HasKey(SaveSlots.CurrentSaveKey))
				return;

			XmlDocument doc = LoadDocument();
			WriteCumulativeStats(doc.DocumentElement);
			StoreDocument(doc);
		}

		void WriteCumulativeStats(XmlNode root)
		{
			Write(root, "TotalPlaytime", ReadFloat(root, "TotalPlaytime", 0f) + m_TotalPlaytime - m_StoredPlaytime);
			Write(root, "TotalMissionsCompleted", ReadInt(root, "TotalMissionsCompleted", 0) + m_TotalMissionsCompleted - m_StoredMissionsCompleted);

			m_StoredPlaytime = m_TotalPlaytime;
			m_StoredMissionsCompleted = m_TotalMissionsCompleted;
		}

		/// <summary>
		/// Rows as the mission summary shows them: three for henchmen battles, two for boss
		/// battles, one otherwise. A row is replaced when it earned more stars than stored.
		/// </summary>
		static void SaveMissionStats(XmlDocument doc)
		{
			MissionMap.Missions mission = MissionMap.mSelectedMission;
			XmlNode node = GetMissionNode(doc, mission);

			int rowCount = 1;
			switch (MissionSpawnManager.GetMissionType(mission))
			{
				case MissionSpawnManager.MissionType.HenchmenBattle:
					rowCount = 3;
					break;
				case MissionSpawnManager.MissionType.BossBattle:
					rowCount = 2;
					break;
			}

			for (int i = 0; i < rowCount; i++)
			{
				MissionMapStarRow.RowType rowType = (MissionMapStarRow.RowType)i;
				string value;
				string[] goals;
				int stars, existingStars;

				LevelManager.mSceneInfo.GetMissionStatValuesForRowType(mission, rowType, out value, out goals, out stars, out existingStars, node);

				string storedStars = node.GetAttributeValue("Stars" + rowType);
				if (storedStars.Length == 0 || stars > ParseInt(storedStars))
				{
					Write(node, "Stars" + rowType, stars);
					Write(node, "Value" + rowType, value);
				}
			}
		}

		/// <summary>
		/// The stored stars and values of the selected mission (MissionMap.mSelectedMission).
		/// </summary>
		public static XmlNode GetMissionNode()
		{
			return GetMissionNode(MissionMap.mSelectedMission);
		}

		/// <summary>
		/// The stored stars and values of a mission in the current slot; a mission never completed
		/// gives a node without attributes. Changing the node does not change what is stored.
		/// </summary>
		public static XmlNode GetMissionNode(MissionMap.Missions mission)
		{
			return GetMissionNode(LoadDocument(), mission);
		}

		static XmlNode GetMissionNode(XmlDocument doc, MissionMap.Missions mission)
		{
			XmlNode node = doc.DocumentElement.SelectSingleNode("Mission[@ID='" + mission + "']");

			if (node == null)
			{
				node = doc.CreateElement("Mission");
				Write(node, "ID", mission.ToString());
				doc.DocumentElement.AppendChild(node);
			}

			return node;
		}

		/// <summary>
		/// Keeps the current slot's stats, items and gold but clears its stars and completed
		/// missions, and moves it to the given difficulty.
		/// </summary>
		public static void ResetToNewDifficulty(SaveSlots.Difficulty difficulty)
		{
			XmlDocument doc = LoadDocument();
			// The slot's only children are its <Mission> nodes.
			while (doc.DocumentElement.HasChildNodes)
				doc.DocumentElement.RemoveChild(doc.DocumentElement.FirstChild);
			StoreDocument(doc);

			PlayerInfo playerInfo = new PlayerInfo();
			playerInfo.Load();
			playerInfo.m_HighestMissionCompleted = -1;
			playerInfo.m_LastMissionPlayed = 0;

			SaveSlots.mCurrentDifficulty = difficulty;
			playerInfo.Save(false);

			LevelManager.mPlayerInfo = playerInfo;
		}

		/// <summary>
		/// Marks the tutorial as done for the current profile (profile attribute "TutorialComplete").
		/// </summary>
		public static void SaveTutorialComplete()
		{
			Profiles.SetProfileAttribute("TutorialComplete", "1");
		}

		static XmlDocument LoadDocument()
		{
			XmlDocument doc = new XmlDocument();
			string xml = PlayerPrefs.GetString(SaveSlots.CurrentSaveKey, string.Empty);
			doc.LoadXml(string.IsNullOrEmpty(xml) ? "<SaveSlot/>" : xml);
			return doc;
		}

		static void StoreDocument(XmlDocument doc)
		{
			PlayerPrefs.SetString(SaveSlots.CurrentSaveKey, doc.OuterXml);
			PlayerPrefs.Save();
		}

		static void Write(XmlNode node, string name, object value)
		{
			node.SetAttributeValue(name, Convert.ToString(value, CultureInfo.InvariantCulture), SetAttributeCondition.None_AllowBlank);
		}

		static int ReadInt(XmlNode node, string name, int defaultValue)
		{
			string value = node.GetAttributeValue(name);
			return value.Length == 0 ? defaultValue : ParseInt(value);
		}

		static float ReadFloat(XmlNode node, string name, float defaultValue)
		{
			string value = node.GetAttributeValue(name);
			return value.Length == 0 ? defaultValue : ParseFloat(value);
		}
	}
}
