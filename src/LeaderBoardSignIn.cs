/*
 * Runs the leaderboard sign-in screen, where the gamertag and password buttons open their input
 * fields one at a time. Once both values are non-empty, OK posts them to SharedCode.TELLEREN_Data
 * in a coroutine. A reply with a positive user ID signs the user in through Profiles and closes
 * the screen. It also restores the screen that Show hid, reinitialises SaveSlots if present, and
 * raises OnSignInComplete with true. Back does the same restore and raises the event with false,
 * and Join opens a registration page. Start deactivates the screen, so it stays hidden until Show
 * is called.
 */
using UnityEngine;
using System.Collections;
using System.Security.Cryptography;

public class LeaderBoardSignIn : MonoBehaviour {
	
	public static LeaderBoardSignIn mSelf;
	public Clickable3DObject m_BackButton;
	public Clickable3DObject m_OkButton;
	public Clickable3DObject m_JoinButton;
	public Clickable3DObject m_GamertagButton;
	public Clickable3DObject m_PasswordButton;
	
	public TextMesh m_Heading;
	public TextMesh m_Description;
	public InputField m_GamertagField;
	public InputField m_PasswordField;
	public ErrorMessageDialog m_ErrorMessage;
	
	/// <summary>
	/// Holds the screen that Show deactivated; success and Back reactivate it. Null means there is
	/// nothing to restore.
	/// </summary>
	private GameObject m_ParentScreen;
	public string m_CameraTag;
	
	public delegate void OnSignInComplete_EventHandler(LeaderBoardSignIn sender, bool complete);
	/// <summary>
	/// Raised with true after a successful sign-in and with false on Back; a failed reply does not
	/// raise it.
	/// </summary>
	public event OnSignInComplete_EventHandler OnSignInComplete;

	void OnDestroy()
	{
		mSelf = null;
	}
	
	void Awake()
	{
		mSelf = this;
		m_BackButton.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_BackButton_OnMouseUp);
		m_OkButton.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_OkButton_OnMouseUp);
		m_GamertagButton.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_GamertagButton_OnMouseUp);
		m_PasswordButton.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_PasswordButton_OnMouseUp);
		m_GamertagField.InputComplete += new InputField.InputComplete_EventHandler(m_GamertagField_InputComplete);
		m_PasswordField.InputComplete += new InputField.InputComplete_EventHandler(m_PasswordField_InputComplete);
		m_JoinButton.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_JoinButton_OnMouseUp);

		m_Description.text = "In order to participate in the leaderboard you must be signed in.\nEnter your DaldaTec member name and password \nbelow or click \"Join\" to create an account.";
	}
	
	void m_JoinButton_OnMouseUp (object sender, int TouchID)
	{
		Application.OpenURL("https://www.daldatec.com/Registration.aspx");
	}
	
	void m_OkButton_OnMouseUp (object sender, int TouchID)
	{
		// The fields' stored m_Value strings are sent, not the button labels. If either is empty,
		// the press does nothing.
		if (!string.IsNullOrEmpty(m_GamertagField.m_Value) && !string.IsNullOrEmpty(m_PasswordField.m_Value))
		{
			StartCoroutine(SignInUser( m_GamertagField.m_Value, m_PasswordField.m_Value));
		}
	}
	
	void SignInResult(string username, string result) {
		// The reply is split on '=' into message and ID. "Bad password" gives one piece, ID 0, and
		// that text is shown. An empty reply gives a single empty piece, which falls through to
		// the generic support message.
		string[] resultA = result.Split('=');
		int userID = 0; 
		if (resultA.Length > 1)
			userID = SharedCode.ParseInt(resultA[1]);
		
		if (userID > 0) {
			mSelf.gameObject.SetActive(false);
			
			// Profiles records the ID and name before the screens or listeners react.
			Profiles.SignInUserID(userID,username);
			
			if (m_ParentScreen != null)
			{
				m_ParentScreen.SetActive(true);
				// SaveSlots is reinitialised only when an instance is live; otherwise only the
				// parent screen comes back.
				if (SaveSlots.mSelf != null)
				{
					SaveSlots.mSelf.Initialize();
				}
			}
			
			if (OnSignInComplete != null)
				OnSignInComplete(this,true);
		} else if (resultA[0] != string.Empty) {
			m_ErrorMessage.Show (resultA[0]);
		} else {
			m_ErrorMessage.Show ("An unknown error occurred when attempting to sign in.\nPlease contact support.");
		}
	}
	
	void m_PasswordField_InputComplete (InputField sender, string text)
	{
		m_PasswordButton.m_Text.text = text;
	}
	
	void m_GamertagField_InputComplete (InputField sender, string text)
	{
		m_GamertagButton.m_Text.text = text;
		// Only in the editor or the Windows player does finishing the gamertag jump to the
		// password field. Elsewhere the user presses the password button.
		if (Application.isEditor || Application.platform == RuntimePlatform.WindowsPlayer)
		{
			EditPassword ();
		}
	}
	
	void m_PasswordButton_OnMouseUp (object sender, int TouchID)
	{
		EditPassword ();
	}
	
	/// <summary>
	/// Opening either field hides the other, so at most one input is active here.
	/// </summary>
	void EditPassword()
	{
		m_GamertagField.Hide ();
		m_PasswordField.Show (ref m_PasswordButton.m_Text);

	}
	
	void m_GamertagButton_OnMouseUp (object sender, int TouchID)
	{
		m_PasswordField.Hide ();
		m_GamertagField.Show (ref m_GamertagButton.m_Text);

	}
	
	void m_BackButton_OnMouseUp (object sender, int TouchID)
	{
		mSelf.gameObject.SetActive (false);
		
		if (m_ParentScreen != null)
		{
			m_ParentScreen.SetActive(true);
			if (SaveSlots.mSelf != null)
			{
				SaveSlots.mSelf.Initialize();
			}
		}
		if (OnSignInComplete != null)
			OnSignInComplete(this,false);
	}
	
	void Start () {
		// A non-empty tag is broadcast to this object and its children so any SetCameraForTag
		// receivers can use it. The screen then deactivates itself until Show.
		if (m_CameraTag != string.Empty)
		{
			gameObject.BroadcastMessage("SetCameraForTag",m_CameraTag,SendMessageOptions.DontRequireReceiver);
		}
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Activates this screen, hides the caller's screen (which may be null), and remembers it for
	/// the way back.
	/// </summary>
	public void Show(GameObject parentScreen)
	{
		gameObject.SetActive(true);
		m_ErrorMessage.gameObject.SetActive(false);
		m_ParentScreen = parentScreen;
		if (m_ParentScreen != null)
		{
			m_ParentScreen.SetActive(false);
		}
	}
	
	
	private IEnumerator SignInUser(string username, string password)
	{
		
		// The same time string is sent as TS and starts the serial's input, in the order time,
		// password, username. Changing either copy or that order changes PE. The password is sent
		// in no field of its own.
		var timeString = Time.time.ToString();
		
		var frm = new WWWForm();
		frm.AddField("act", "SIUE");
		frm.AddField("UID", username);
		frm.AddField("TS", timeString);
		frm.AddField("Source", "Leaderboard");
		frm.AddField("PE", ScreenLeaderboard.CreateSerial(timeString + password + username ));
		
		var w = new WWW(SharedCode.TELLEREN_Data, frm);

		// Yielding the WWW pauses the coroutine until the request finishes; only then is its text
		// parsed.
		yield return w;
		
		SignInResult(username,w.text);
	}
	
	
	
	#region Web Functionality
	
	public void ValidateProfileName()
	{
		string tag = ParseGamerTag(m_GamertagButton.m_Text.text);
	}
	
	

	
	/// <summary>
	/// Returns gamerTag with every listed character removed; for example, "a.b c" gives "abc".
	/// </summary>
	private string ParseGamerTag(string gamerTag)
	{
		char[] chars = gamerTag.ToCharArray();
		gamerTag = string.Empty;
		
		foreach (char c in chars)
		{
			if (!IsCharIgnored (c))
			{
				gamerTag = gamerTag + c;
			}
		}
		
		return gamerTag;
	}
	#endregion
	
	// Update is called once per frame
	void Update () {
		// While the error dialog is showing, both fields are disabled. When it closes they are
		// re-enabled, with only the gamertag field checked to decide this.
		if (m_ErrorMessage.gameObject.activeSelf)
		{
			m_PasswordField.enabled = false;
			m_GamertagField.enabled = false;
		}
		else if (!m_GamertagField.enabled)
		{
			m_PasswordField.enabled = true;
			m_GamertagField.enabled = true;
		}
	}

	/// <summary>
	/// Letters, digits, tabs and any character outside this punctuation-and-space list pass
	/// through.
	/// </summary>
	private bool IsCharIgnored(char c)
	{
		char[] charsIgnored = {'|',',','.','/',';','\'','[',']','\\','<','>','?',':','"','{','}','!','@','#','$','%','^','&','*','(',')','-','=','_','+',' '};
		string charString = string.Empty;
		
		charString = c.ToString();
		
		return new string(charsIgnored).Contains(charString);
	}
	


}
