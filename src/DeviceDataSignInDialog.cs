using UnityEngine;
using System.Collections;

/// <summary>
/// Member sign-in for the devices screen; hides its parent screen while open and restores it on
/// success or Back.
/// </summary>
public class DeviceDataSignInDialog : MonoBehaviour {

	public static DeviceDataSignInDialog mSelf;
	public Clickable3DObject m_BackButton;
	public Clickable3DObject m_OkButton;
	public Clickable3DObject m_GamertagButton;
	public Clickable3DObject m_PasswordButton;

	public InputField m_GamertagField;
	public InputField m_PasswordField;
	public ErrorMessageDialog m_ErrorMessage;
	public string m_CameraTag;

	private GameObject m_ParentScreen;

	public delegate void OnSignInComplete_EventHandler(DeviceDataSignInDialog sender, int userid, string username);
	public event OnSignInComplete_EventHandler OnSignInComplete;

	void Awake()
	{
		mSelf = this;
		m_BackButton.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_BackButton_OnMouseUp);
		m_OkButton.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_OkButton_OnMouseUp);
		m_GamertagButton.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_GamertagButton_OnMouseUp);
		m_PasswordButton.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_PasswordButton_OnMouseUp);
		m_GamertagField.InputComplete += new InputField.InputComplete_EventHandler(m_GamertagField_InputComplete);
		m_PasswordField.InputComplete += new InputField.InputComplete_EventHandler(m_PasswordField_InputComplete);
	}

	void Start()
	{
		// Cameras are assigned while still active; the dialog then stays hidden until Show.
		if (m_CameraTag != string.Empty)
		{
			gameObject.BroadcastMessage("SetCameraForTag", m_CameraTag, SendMessageOptions.DontRequireReceiver);
		}
		gameObject.SetActive(false);
	}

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

	void Close()
	{
		gameObject.SetActive(false);
		if (m_ParentScreen != null)
		{
			m_ParentScreen.SetActive(true);
		}
	}

	void m_OkButton_OnMouseUp(object sender, int TouchID)
	{
		if (m_ErrorMessage.gameObject.activeSelf)
			return;

		if (!string.IsNullOrEmpty(m_GamertagField.m_Value) && !string.IsNullOrEmpty(m_PasswordField.m_Value))
		{
			StartCoroutine(SignInUser(m_GamertagField.m_Value, m_PasswordField.m_Value));
		}
	}

	void m_BackButton_OnMouseUp(object sender, int TouchID)
	{
		if (m_ErrorMessage.gameObject.activeSelf)
			return;

		Close();
	}

	void m_GamertagButton_OnMouseUp(object sender, int TouchID)
	{
		m_PasswordField.Hide();
		m_GamertagField.Show(ref m_GamertagButton.m_Text);
	}

	void m_PasswordButton_OnMouseUp(object sender, int TouchID)
	{
		m_GamertagField.Hide();
		m_PasswordField.Show(ref m_PasswordButton.m_Text);
	}

	void m_GamertagField_InputComplete(InputField sender, string text)
	{
		m_GamertagButton.m_Text.text = text;
	}

	void m_PasswordField_InputComplete(InputField sender, string text)
	{
		m_PasswordButton.m_Text.text = text;
	}

	/// <summary>
	/// The same request as the leaderboard sign-in; the reply is "message=id".
	/// </summary>
	private IEnumerator SignInUser(string username, string password)
	{
		string timeString = Time.time.ToString();

		WWWForm frm = new WWWForm();
		frm.AddField("act", "SIUE");
		frm.AddField("UID", username);
		frm.AddField("TS", timeString);
		frm.AddField("Source", "DeviceData");
		frm.AddField("PE", SharedCode.CreateSerial(timeString + password + username));

		WWW w = new WWW(SharedCode.TELLEREN_Data, frm);

		yield return w;

		SignInResult(username, w.text);
	}

	void SignInResult(string username, string result)
	{
		string[] resultA = result.Split('=');
		int userID = resultA.Length > 1 ? SharedCode.ParseInt(resultA[1]) : 0;

		if (userID > 0)
		{
			Close();

			if (OnSignInComplete != null)
				OnSignInComplete(this, userID, username);
		}
		else if (resultA[0] != string.Empty)
		{
			m_ErrorMessage.Show(resultA[0]);
		}
		else
		{
			m_ErrorMessage.Show("Failed to contact the server.\nPlease check your connection or try again later.");
		}
	}
}
