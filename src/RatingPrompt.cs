/*
 * Runs a single rate-the-game panel. Show activates it, clears the text and fades it in, and the
 * stored message starts typing only when the fade-in completes. With a nonzero duration, Update
 * starts a fade-out once that time passes, and the finished fade-out hides the panel. Either
 * button also hides it, and the rate button then opens a store page.
 */
using UnityEngine;

/// <summary>
/// Shows a prompt asking the player to rate the game.
/// </summary>
public class RatingPrompt : MonoBehaviour 
{
	/// <summary>
	/// Set in Awake and cleared on destroy, so other code can reach the live prompt.
	/// </summary>
	public static RatingPrompt mSelf;


	MeshFadeRecursive m_MeshFadeRecursive;
	public TextMesh m_Title;
	public TypingText m_MessageText;
	
	string m_Message;
	
	float m_StartTime;
	float m_DisplayDuration; //0=permanent
	
	//Our 2 buttons
	public Clickable3DObject m_Button_RateGame;
	public Clickable3DObject m_Button_NoThanks;
	
	void Awake()
	{
		mSelf = this;
		
		m_MeshFadeRecursive = GetComponent<MeshFadeRecursive>();
		m_MeshFadeRecursive.OnFadeComplete += m_MeshFadeRecursive_OnFadeComplete;

		m_Button_RateGame.OnMouseUp += m_Button_RateGame_OnMouseUp;
		m_Button_NoThanks.OnMouseUp += m_Button_NoThanks_OnMouseUp;
	}
	
	void OnDestroy()
	{
		mSelf = null;	
	}

	void m_Button_NoThanks_OnMouseUp (object sender, int fingerID)
	{
		Hide();
	}

	void m_Button_RateGame_OnMouseUp (object sender, int fingerID)
	{
		Hide();
		string URL = string.Empty;
		// The store page is chosen by billing method; for any other method the URL stays empty.
		switch(AppGlobal.mBillingMethod)
		{
			case AddInsOverlay.BillingMethod.Amazon:
				//Open the Amazon Store
				URL = "http://www.amazon.com/dp/AMAZON_APP_ID";
				break;
			case AddInsOverlay.BillingMethod.Android:
				URL = "https://market.android.com/details?id=ANDROID_PACKAGE_ID";
				break;
			case AddInsOverlay.BillingMethod.StoreKit:
				//Open the AppStore
				if (AppGlobal.mIsHDVersion == true)
				{
					URL = "http://itunes.apple.com/us/app/celestial-assault-hd/idAPP_STORE_HD_ID?ls=1&mt=8";
				}
				else
				{
					URL = "http://itunes.apple.com/us/app/celestial-assault/idAPP_STORE_ID?mt=8";
				}
				break;
		}
		Application.OpenURL(URL);
	}

	void m_MeshFadeRecursive_OnFadeComplete (MeshFadeRecursive.FadeState fadeState)
	{
		switch (fadeState)
		{
		case MeshFadeRecursive.FadeState.FadeIn:
			m_MessageText.SetText(m_Message);
			break;
		case MeshFadeRecursive.FadeState.FadeOut:
			Hide();
			break;
		default:
			break;
		}
	}

	void Start()
	{
		// Start hides the panel, so it stays off until Show is called.
		Hide();
	}
	
	public void ShowPrompt()
	{
		// A duration of 0 keeps the prompt up until a button is pressed.
		Show("Please help spread the word by Rating it today!", Color.white, 0);
	}

	void Update () 
	{
		//Fade the text out if a display duration was set and that time has passed
		if (m_DisplayDuration>0 && m_StartTime+m_DisplayDuration<Time.time)
		{
			// Zeroed so the fade-out is started only once.
			m_DisplayDuration=0;
			m_MeshFadeRecursive.StartFadeOut(0.75f);
		}
	}
	
	/// <summary>
	/// Show the specified message color and duration.
	/// </summary>
	public void Show(string message, Color color, float duration)
    {
        m_StartTime = Time.time;
        m_DisplayDuration = duration;

        gameObject.SetActive(true);
		
		ResetText();
		
		m_MessageText.GetComponent<Renderer>().material.color = color;
		
		//store the message
		m_Message = message;
		
		m_MeshFadeRecursive.StartFadeIn(2f);
	}
	
	public void Hide()
	{
		gameObject.SetActive(false);
	}
	
	public void ResetText()
	{
		m_MessageText.SetText(string.Empty);
	}
	
	public void Toggle(bool show)
	{		
		// Only the message text is toggled; the panel and its buttons stay as they are.
		m_MessageText.gameObject.SetActive(show);
	}
}
