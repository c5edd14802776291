using UnityEngine;

/// <summary>
/// Settings of this build and of this install.
/// </summary>
public static class AppGlobal
{
	/// <summary>
	/// The store this build sells add-ins through.
	/// </summary>
	public static AddInsOverlay.BillingMethod mBillingMethod = AddInsOverlay.BillingMethod.Android;

	/// <summary>
	/// Set only by a paid build; the free build leaves it false.
	/// </summary>
	public static bool mIsPaidVersion = false;

	public static bool mIsHDVersion = false;

	/// <summary>
	/// Screen size the GUI layouts were made for.
	/// </summary>
	public static Vector2 mDevelopmentScreenSize = new Vector2(960f, 640f);

	/// <summary>
	/// Identifies this install; made once and kept in PlayerPrefs.
	/// </summary>
	public static int InstallID
	{
		get
		{
			if (PlayerPrefs.GetInt("InstallID", 0) <= 0)
			{
				PlayerPrefs.SetInt("InstallID", Random.Range(1, int.MaxValue));
				PlayerPrefs.Save();
			}

			return PlayerPrefs.GetInt("InstallID", 0);
		}
	}

	/// <summary>
	/// Scales GUI drawing made for mDevelopmentScreenSize to the actual screen.
	/// </summary>
	public static void GUIMatrix_AdjustToScreen()
	{
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity,
			new Vector3(Screen.width / mDevelopmentScreenSize.x, Screen.height / mDevelopmentScreenSize.y, 1f));
	}

	public static void GUIMatrix_RestoreDefault()
	{
		GUI.matrix = Matrix4x4.identity;
	}
}
