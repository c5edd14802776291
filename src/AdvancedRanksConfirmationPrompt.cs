/*
 * A singleton dialog with two clickable buttons that pauses the game while it is shown by setting
 * the shared PauseButton.mGamePaused flag. Go Back reopens AdvancedRankPrompt and hides this
 * dialog, leaving the game paused, while Close hides it and clears the pause flag. Start hides it,
 * so it stays inactive until Show is called.
 */
using UnityEngine;

public class AdvancedRanksConfirmationPrompt : MonoBehaviour 
{
	public static AdvancedRanksConfirmationPrompt mSelf;
	
	public Clickable3DObject m_Close;
	public Clickable3DObject m_GoBack;
	
	private void Awake()
	{
		mSelf = this;
		
		m_Close.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_Close_OnMouseUp);
		m_GoBack.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_GoBack_OnMouseUp);
	}

    void m_GoBack_OnMouseUp(object sender, int fingerID)
    {
		AdvancedRankPrompt.mSelf.Show();
        Hide();
    }

    void m_Close_OnMouseUp(object sender, int fingerID)
    {
        Hide();
		
		PauseButton.mGamePaused = false;
    }

	// Use this for initialization
	void Start()
	{
		Hide();
	}

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Show()
    {
		PauseButton.mGamePaused = true;

        gameObject.SetActive(true);
    }

	// Update is called once per frame
	void Update()
	{
	}
}
