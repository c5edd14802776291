/*
 * Shows a fading prompt that invites the player to sign in to the leaderboard. Show activates it,
 * clears and tints the text, and starts a 2-second fade-in; the message is typed only when the
 * fade-in completes. With a positive duration, Update starts a 0.75-second fade-out after that
 * many seconds, and the end of the fade-out hides the prompt. Sign In hides the prompt and opens
 * the LeaderBoardSignIn dialog, passing MissionMap as the screen to hide and restore.
 */
using UnityEngine;

public class LeaderboardSignInPrompt : MonoBehaviour {
	
	public static LeaderboardSignInPrompt mSelf;
	
	private MeshFadeRecursive m_MeshFadeRecursive;
	
	public TextMesh m_Title;
	public TypingText m_MessageText;
	
	private string m_Message;
	private float m_StartTime;
	private float m_DisplayDuration;
	
	public Clickable3DObject m_Button_SignIn;
	public Clickable3DObject m_Button_NoThanks;
	
	public LeaderBoardSignIn m_DialogPrefab;
	
	// Use this for initialization
	void Awake () {
		mSelf = this;
		
		m_MeshFadeRecursive = GetComponent<MeshFadeRecursive> ();
		m_MeshFadeRecursive.OnFadeComplete += new MeshFadeRecursive.OnFadeComplete_EventHandler(m_MeshFadeRecursive_OnFadeComplete);
		m_Button_SignIn.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_Button_SignIn_OnMouseUp);
		m_Button_NoThanks.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_Button_NoThanks_OnMouseUp);
		
		// Creates the dialog from the prefab when none exists, because the Sign In button uses
		// LeaderBoardSignIn.mSelf.
		if (LeaderBoardSignIn.mSelf == null)
		{
			Instantiate(m_DialogPrefab);
		}
	}
	
	void OnDestroy()
	{
		mSelf = null;
	}

	void m_Button_NoThanks_OnMouseUp (object sender, int fingerID)
	{
		Hide ();
	}

	void m_Button_SignIn_OnMouseUp (object sender, int fingerID)
	{
		Hide ();
		LeaderBoardSignIn.mSelf.Show(MissionMap.mSelf.gameObject);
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
		}
	}
	
	
	// Use this for initialization
	void Start () {
		Hide ();
	}
	
	public void ShowPrompt()
	{
		Show("You may now earn select items from the Add-Ins store just\nby participating in the FREE global Leader-Board!\n\nSimply join FREE or use your existing membership with\nwww.DaldaTec.com to sign in to the Leader-Board and\nstart earning your rewards!",Color.white,0f);
	}
	
	// Update is called once per frame
	void Update () {
		// A duration of 0, as ShowPrompt passes, keeps the prompt up until a button is pressed.
		// Zeroing it after the fade-out starts makes that trigger fire once.
		if ((m_DisplayDuration > 0) && (m_StartTime + m_DisplayDuration < Time.time) )
		{
			m_DisplayDuration = 0;
			m_MeshFadeRecursive.StartFadeOut(0.75f);
		}
	}
	
	public void Show(string message, Color color, float duration)
	{
		m_StartTime = Time.time;
		m_DisplayDuration = duration;
		
		gameObject.SetActive (true);
		
		ResetText();
		m_MessageText.GetComponent<Renderer>().material.color = color;
		m_Message = message;
		m_MeshFadeRecursive.StartFadeIn(2.0f);
	}
	
	public void Hide()
	{
		gameObject.SetActive (false);
	}
	
	public void ResetText()
	{
		
		m_MessageText.SetText(string.Empty);
		
	}
	
	
	public void Toggle (bool show)
	{
		m_MessageText.gameObject.SetActive(show);
	}
	
}
