using UnityEngine;

/// <summary>
/// Member sign-in for the devices screen: the leaderboard sign-in on the same object does the
/// signing in; this reports the member it signed in.
/// </summary>
[RequireComponent(typeof(LeaderBoardSignIn))]
public class DeviceDataSignInDialog : MonoBehaviour {

	public static DeviceDataSignInDialog mSelf;

	private LeaderBoardSignIn m_SignIn;

	public delegate void OnSignInComplete_EventHandler(DeviceDataSignInDialog sender, int userid, string username);
	public event OnSignInComplete_EventHandler OnSignInComplete;

	void Awake()
	{
		mSelf = this;
		m_SignIn = GetComponent<LeaderBoardSignIn>();
		m_SignIn.OnSignInComplete += new LeaderBoardSignIn.OnSignInComplete_EventHandler(m_SignIn_OnSignInComplete);
	}

	public void Show(GameObject parentScreen)
	{
		m_SignIn.Show(parentScreen);
	}

	void m_SignIn_OnSignInComplete(LeaderBoardSignIn sender, bool complete)
	{
		if (complete && OnSignInComplete != null)
			OnSignInComplete(this, SharedCode.ParseInt(Profiles.GetRootAttribute("UserID", "0")), Profiles.GetRootAttribute("UserName", string.Empty));
	}
}
