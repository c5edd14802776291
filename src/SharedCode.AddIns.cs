using System.Xml;
using UnityEngine;

public static partial class SharedCode
{
	/// <summary>
	/// Add-ins owned on this device (all profiles and save slots), by AddInsWindow.AddInType:
	/// managed (one-time) ones count 0 or 1, consumables count what is left to use.
	/// Kept in PlayerPrefs under "AddIns". A consumable used during a mission only becomes final
	/// when the player's progress is saved (PlayerInfo.Save); until then going back to the
	/// checkpoint or restarting/leaving the mission gives it back, just as the gold or points it
	/// granted are dropped with the unsaved player info.
	/// </summary>
	public static class AddIns
	{
		const string PrefsKey = "AddIns";

		static bool mLoaded;
		/// <summary>
		/// What the player has now.
		/// </summary>
		static int[] mCounts = new int[(int)AddInsWindow.AddInType.Length];
		/// <summary>
		/// What is stored: counts at the last save of the player's progress, plus purchases since.
		/// </summary>
		static int[] mPermanentCounts = new int[(int)AddInsWindow.AddInType.Length];
		/// <summary>
		/// Counts when the last checkpoint was reached, plus purchases since.
		/// </summary>
		static int[] mCheckpointCounts = new int[(int)AddInsWindow.AddInType.Length];

		/// <summary>
		/// Reads the stored counts the first time, or again when reload is set.
		/// </summary>
		public static void Load(bool reload = false)
		{
			if (mLoaded && !reload)
				return;

			XmlDocument doc = new XmlDocument();
			doc.LoadXml(PlayerPrefs.GetString(PrefsKey, "<AddIns/>"));

			for (int i = 0; i < mPermanentCounts.Length; i++)
				mPermanentCounts[i] = ParseInt(doc.DocumentElement.GetAttributeValue(((AddInsWindow.AddInType)i).ToString()));

			mPermanentCounts.CopyTo(mCounts, 0);
			mPermanentCounts.CopyTo(mCheckpointCounts, 0);
			mLoaded = true;
		}

		public static int GetPurchasedAddins(AddInsWindow.AddInType type)
		{
			Load();
			return mCounts[(int)type];
		}

		/// <summary>
		/// A purchase: it is not undone by going back to a checkpoint or restarting a mission.
		/// A managed add-in is owned once, however often it is bought.
		/// </summary>
		public static void IncreaseAddIn(AddInsWindow.AddInType type, int quantity)
		{
			Load();

			bool managed = AddInsWindow.GetCategoryForType(type) == AddInsWindow.AddInCategory.Managed;
			int[][] all = { mCounts, mPermanentCounts, mCheckpointCounts };

			foreach (int[] counts in all)
				counts[(int)type] = managed ? Mathf.Min(counts[(int)type] + quantity, 1) : counts[(int)type] + quantity;
		}

		public static void UseAddIn(AddInsWindow.AddInType type, int quantity)
		{
			Load();
			mCounts[(int)type] -= quantity;
		}

		/// <summary>
		/// Stores the permanent counts (purchases; uses only once the progress was saved).
		/// </summary>
		public static void Save_Permanent()
		{
			Load();

			XmlDocument doc = new XmlDocument();
			doc.LoadXml("<AddIns/>");

			for (int i = 0; i < mPermanentCounts.Length; i++)
				doc.DocumentElement.SetAttributeValue(((AddInsWindow.AddInType)i).ToString(), mPermanentCounts[i].ToString(), SetAttributeCondition.None_AllowBlank);

			PlayerPrefs.SetString(PrefsKey, doc.OuterXml);
			PlayerPrefs.Save();
		}

		/// <summary>
		/// The player's progress was saved: what was used so far is final.
		/// </summary>
		internal static void SaveUsed()
		{
			Load();
			mCounts.CopyTo(mPermanentCounts, 0);
			mCounts.CopyTo(mCheckpointCounts, 0);
			Save_Permanent();
		}

		public static void CheckpointReached()
		{
			Load();
			mCounts.CopyTo(mCheckpointCounts, 0);
		}

		/// <summary>
		/// Gives back what was used since the last checkpoint.
		/// </summary>
		public static void ResetToCheckpoint()
		{
			Load();
			mCheckpointCounts.CopyTo(mCounts, 0);
		}

		/// <summary>
		/// Gives back what was used since the progress was last saved.
		/// </summary>
		public static void ResetToMission()
		{
			Load();
			mPermanentCounts.CopyTo(mCounts, 0);
			mPermanentCounts.CopyTo(mCheckpointCounts, 0);
		}

		/// <summary>
		/// The developer payload sent with a purchase: this install's id.
		/// </summary>
		public static string Payload
		{
			get { return AppGlobal.InstallID.ToString(); }
		}

		public static void LogEvent(string eventName, string details)
		{
			Debug.Log("AddIns: " + eventName + " (" + details + ")");
		}

		public static void LogPurchaseAttempt(AddInsWindow.AddInType type)
		{
			LogEvent("Purchase attempt", type.ToString());
		}

		public static void LogPurchaseSuccess(AddInsWindow.AddInType type)
		{
			LogEvent("Purchase success", type.ToString());
		}
	}
}
