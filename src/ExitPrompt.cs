/*
 * Exit-confirmation panel. Start registers the instance, wires both buttons and hides the panel.
 * Confirm calls LevelManager.ExitMission(false), and abort calls PauseButton.Toggle(false).
 */
using UnityEngine;

public class ExitPrompt : MonoBehaviour 
{
	public Clickable3DObject m_Confirm;
    public Clickable3DObject m_Abort;
	public static ExitPrompt mSelf;

	void Start () 
	{
		mSelf = this;
		m_Confirm.OnMousePressed += new Clickable3DObject.OnMousePressed_EventHandler(m_Confirm_OnMousePressed);
        m_Abort.OnMousePressed += new Clickable3DObject.OnMousePressed_EventHandler(m_Abort_OnMousePressed);
        gameObject.SetActive(false);
	}
    
    void m_Abort_OnMousePressed(object sender, int fingerID)
    {
        PauseButton.mSelf.Toggle(false);
    }

	void m_Confirm_OnMousePressed(object sender, int fingerID)
	{
		LevelManager.ExitMission(false);
	}
}
