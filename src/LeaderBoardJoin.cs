/*
 * Runs a leaderboard account-creation screen with gamertag, password and email fields. Each of the
 * three buttons opens its own field and hides the other two, and a finished field's text is copied
 * onto its button's label. Finishing the gamertag moves straight on to the password field. Back,
 * or a reply with a positive user ID, hides this screen and reactivates ScreenLeaderboard. A
 * successful reply also stores the ID and name. The static mSelf points at this instance from
 * Awake until it is destroyed.
 */
using UnityEngine;
using System.Security.Cryptography;

public class LeaderBoardJoin : MonoBehaviour {
	
	public static LeaderBoardJoin mSelf;
	public Clickable3DObject m_BackButton;
	public Clickable3DObject m_OkButton;
	public Clickable3DObject m_GamertagButton;
	public Clickable3DObject m_PasswordButton;
	public Clickable3DObject m_EmailButton;
	
	
	public TextMesh m_Heading;
	public InputField m_GamertagField;
	public InputField m_PasswordField;
	public InputField m_EmailField;
	
	public ErrorMessageDialog m_ErrorMessage;
	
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
		m_EmailButton.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_EmailButton_OnMouseUp);
		m_GamertagField.InputComplete += new InputField.InputComplete_EventHandler(m_GamertagField_InputComplete);
		m_PasswordField.InputComplete += new InputField.InputComplete_EventHandler(m_PasswordField_InputComplete);
		m_EmailField.InputComplete += new InputField.InputComplete_EventHandler(m_EmailField_InputComplete);
	}

	void m_EmailButton_OnMouseUp (object sender, int TouchID)
	{
		m_GamertagField.Hide();
		m_PasswordField.Hide();
		// The field receives the button's own label by reference, and only one of the three fields
		// is shown at a time.
		m_EmailField.Show(ref m_EmailButton.m_Text);
	}

	void m_EmailField_InputComplete (InputField sender, string text)
	{
		m_EmailButton.m_Text.text = text;
	}
	
	void m_OkButton_OnMouseUp (object sender, int TouchID)
	{
	
	}

	void CreateResult(string username, string result) {
		// The reply is split on '=': the first piece is the message and the second is parsed as
		// the ID. For example, "Name taken" gives one piece, so userID is 0 and that text goes to
		// the error dialog.
		string[] resultA = result.Split('=');
		
		// A reply with no '=' or no number after it gives 0.
		int userID = resultA.Length > 1 ? SharedCode.ParseInt(resultA[1]) : 0;
		// Only a positive ID counts as success; zero or a negative value keeps the screen open and
		// shows the message.
		if (userID > 0)
		{
			mSelf.gameObject.SetActive(false);
			ScreenLeaderboard.mSelf.gameObject.SetActive(true);
			// PlayerPrefs keeps these two values between sessions.
			PlayerPrefs.SetInt("UserID",userID);
			PlayerPrefs.SetString("UserName",username);
		}
		else
		{
			m_ErrorMessage.Show(resultA[0]);
		}
	}
	
	void m_PasswordField_InputComplete (InputField sender, string text)
	{
		m_PasswordButton.m_Text.text = text;
	}
	
	void m_GamertagField_InputComplete (InputField sender, string text)
	{
		m_GamertagButton.m_Text.text = text;
		EditPassword ();
	}
	
	void m_PasswordButton_OnMouseUp (object sender, int TouchID)
	{
		EditPassword ();
	}
	
	/// <summary>
	/// The password button and a finished gamertag both call this, which is how gamertag entry
	/// chains into the password.
	/// </summary>
	void EditPassword()
	{
		m_GamertagField.Hide ();
		m_EmailField.Hide ();
		m_PasswordField.Show (ref m_PasswordButton.m_Text);
	}
	
	void m_GamertagButton_OnMouseUp (object sender, int TouchID)
	{
		m_PasswordField.Hide ();
		m_EmailField.Hide ();
		m_GamertagField.Show (ref m_GamertagButton.m_Text);
	}
	
	void m_BackButton_OnMouseUp (object sender, int TouchID)
	{
		mSelf.gameObject.SetActive (false);
		ScreenLeaderboard.mSelf.gameObject.SetActive (true);
	}
	
	void Start () {
	}
	
	/// <summary>
	/// Clears any earlier error and hides the password field, but leaves the gamertag and email
	/// fields as they were.
	/// </summary>
	public void Show()
	{
		gameObject.SetActive(true);
		m_ErrorMessage.gameObject.SetActive(false);
		m_PasswordField.Hide();
	}
	
	
	#region Web Functionality
	
	public void ValidateProfileName()
	{
		string tag = ParseGamerTag(m_GamertagButton.m_Text.text);
	}
	
	/// <summary>
	/// Rebuilds the tag from every character not on IsCharIgnored's list. For example, "Ace_Pilot
	/// 7!" becomes "AcePilot7", and empty input returns empty.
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
	}

	/// <summary>
	/// Builds a string from the list and searches it for c. Only the listed ASCII punctuation and
	/// the space are rejected; letters, digits and other characters are kept.
	/// </summary>
	private bool IsCharIgnored(char c)
	{
		char[] charsIgnored = {'|',',','.','/',';','\'','[',']','\\','<','>','?',':','"','{','}','!','@','#','$','%','^','&','*','(',')','-','=','_','+',' '};
		string charString = string.Empty;
		
		charString = c.ToString();
		
		return new string(charsIgnored).Contains(charString);
	}
	


}
