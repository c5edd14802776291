using UnityEngine;

/// <summary>
/// The leaderboard screen; the join and sign-in screens hide it while open and show it again on
/// Back or success.
/// </summary>
public class ScreenLeaderboard : MonoBehaviour {

	public static ScreenLeaderboard mSelf;

	void Awake()
	{
		mSelf = this;
	}

	void OnDestroy()
	{
		mSelf = null;
	}

	/// <summary>
	/// The serial the data server rebuilds to check a password; the same hash as SharedCode's.
	/// </summary>
	public static string CreateSerial(string value)
	{
		return SharedCode.CreateSerial(value);
	}
}
