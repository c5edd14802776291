/*
 * Support dialog for add-in purchases. Awake registers the shared instance, wires the button
 * handlers, shows the install ID and removes the Restore button for the billing methods that have
 * no restore step. Show turns the dialog on and picks caption text that matches whether Restore
 * exists. Restore asks the in-app billing plugin to query inventory for the add-in SKUs; Contact
 * opens a support web page with identifying details in its query string. Restore and Close both
 * play the close sound before deactivating the object.
 */
using UnityEngine;

public class AddInsSupportDialog : MonoBehaviour
{
	/// <summary>
	/// Running word-length threshold that FormatCaption wraps at; spaces are not counted.
	/// </summary>
	private const int limit = 35;

	/// <summary>
	/// Set in Awake and cleared in OnDestroy. Other code, such as PurchaseComplete, reaches the
	/// dialog through it, and Hide leaves it set because the object only goes inactive.
	/// </summary>
	public static AddInsSupportDialog mSelf;

	public TextMesh m_Caption;
	public TextMesh m_IIDText;
	public Clickable3DObject m_Button_Close;
	public Clickable3DObject m_Button_Restore;
	public Clickable3DObject m_Button_Contact;

	// sounds
	public AudioClip m_OpenDialog;
	public AudioClip m_CloseDialog;

	void Awake()
	{
		mSelf = this;

		m_Button_Close.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler( m_Button_Close_OnMouseUp );
		m_Button_Contact.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler( m_Button_Contact_OnMouseUp );
		m_IIDText.text = "IID: " + AppGlobal.InstallID;

		// No restore button for Amazon purchases as the restoration is handled by
		// Amazon's services behind the scenes
		switch(AppGlobal.mBillingMethod)
		{
		case AddInsOverlay.BillingMethod.Amazon:
		case AddInsOverlay.BillingMethod.MoVend:
		case AddInsOverlay.BillingMethod.WindowsMetro:
		{
			// The button is removed at once, so the Restore handler is never attached for these
			// methods, and the caption Show picks for them makes no mention of Restore.
			DestroyImmediate(m_Button_Restore.gameObject);
			break;
		}

		default:
		{
			m_Button_Restore.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler( m_Button_Restore_OnMouseUp );
			break;
		}
		}
	}

	void OnDestroy()
	{
		mSelf = null;
	}

	void Audio_OpenDialog()
	{
		// Silent if no clip is assigned or sound is turned off; the clip plays at the world origin
		// at the game's volume setting.
		if( m_OpenDialog != null && SharedCode.GameOptions.mSoundOn )
		{
			AudioSource.PlayClipAtPoint( m_OpenDialog, Vector3.zero, SharedCode.GameOptions.SoundVolume );
		}
	}

	void Audio_CloseDialog()
	{
		if( m_CloseDialog != null && SharedCode.GameOptions.mSoundOn )
		{
			AudioSource.PlayClipAtPoint( m_CloseDialog, Vector3.zero, SharedCode.GameOptions.SoundVolume );
		}
	}

	void m_Button_Contact_OnMouseUp( object sender, int fingerID )
	{
		Application.OpenURL( SharedCode.TELLEREN_Support + "?did=" + WWW.EscapeURL( SystemInfo.deviceUniqueIdentifier ) +
		                    "&inid=" + AppGlobal.InstallID +
		                    "&sid=" + WWW.EscapeURL( SharedCode.CreateSerial( AppGlobal.InstallID + ":" + SharedCode.mGameID) ) +
		                    "&dif=" + WWW.EscapeURL( SystemInfo.operatingSystem ) +
		                    "&gid=" + SharedCode.mGameID );
	}

	void m_Button_Restore_OnMouseUp( object sender, int fingerID )
	{
		EventCaption.mSelf.Show("Restore request sent!", Color.white );

		// The dialog does not wait for the inventory query; it shows its caption and hides right
		// away.
		GoogleIAB.queryInventory( AddInsOverlay.AddInSkus );

		Audio_CloseDialog();
		Hide();
	}

	void m_Button_Close_OnMouseUp( object sender, int fingerID )
	{
		Audio_CloseDialog();
		Hide();
	}

	public void Hide()
	{
		// Only deactivates the object, so Show can bring the same instance back.
		gameObject.SetActive( false );
	}

	public void Show()
	{
		// The object is activated before the sound plays and the caption is set.
		gameObject.SetActive( true );
		Audio_OpenDialog();

		// Set the text as appropriate for this platform
		switch(AppGlobal.mBillingMethod)
		{
		// These are the same three methods that lose the Restore button in Awake, so this caption
		// points only to Contact.
		case AddInsOverlay.BillingMethod.Amazon:
		case AddInsOverlay.BillingMethod.MoVend:
		case AddInsOverlay.BillingMethod.WindowsMetro:
		{
			// The text to display if using Amazon or Mobivend
			m_Caption.text =
			"Click \"Contact\" to report problems purchasing add-ins.\n" +
			"Once your support request is reviewed your purchases can be\npushed to your device over the web.";
			break;
		}

		default:
		{
			// The text to display if using Google Play Store
			m_Caption.text =
			"Click \"Restore\" for any of the following scenarios:\n" +
			"- you were charged for an item but did not receive it.\n" +
			"- the application was reinstalled on this device and your\n" +
			"  permanent purchases were lost.\n" +
			"- you purchased permanent items on a different device.\n\n" +

			"Click \"Contact\" if the \"Restore\" does not resolve the issue or to\n" +
			"report an other problem. Once your support request is reviewed\n" +
			"your purchases can be pushed to your device over the web.";
			break;
		}
		}
	}

	string FormatCaption( string caption )
	{
		string formatted = string.Empty;
		// Splits on single spaces with None, so consecutive spaces produce empty words of length
		// 0.
		string[] currWords = caption.Split( new string[] {" "}, System.StringSplitOptions.None );

		int charCount = 0;
		for( int i = 0; i < currWords.Length; i++ )
		{
			charCount += currWords[i].Length;
			// Example with words of length 10, 12 and 14: the count reaches 22 and then 36, and 36
			// >= 35 puts "\n" before the third word and restarts the count at 14. A word that
			// already contains "\n" resets the count to 0 and gets no extra break.
			if( charCount >= limit || currWords[i].Contains( "\n" ) )
			{
				charCount = 0;

				// Check if a new line character already exists
				if( !currWords[i].Contains( "\n" ) )
				{
					formatted += "\n";
					// The word opening the new line counts toward it.
					charCount = currWords[i].Length;
				}
			}
			// Every word is followed by a space, including the last one, so the result ends with a
			// trailing space.
			formatted += currWords[i] + " ";
		}

		return formatted;
	}

	void Start()
	{

	}

	void Update()
	{

	}
}
