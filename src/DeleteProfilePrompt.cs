/*
 * Shows a yes/cancel confirmation before a profile is removed. Initialize records the profile
 * name, puts it in the caption and activates the prompt. Yes deletes that profile through Profiles
 * and Cancel does not; both then hide the prompt, hide the profile name input and rebuild the
 * profile buttons.
 */
using UnityEngine;

public class DeleteProfilePrompt : MonoBehaviour {
	
	public static DeleteProfilePrompt mSelf;
	public Clickable3DObject m_ButtonCancel;
	public Clickable3DObject m_ButtonYes;
	public TextMesh m_Caption;
	string m_SelectedProfile = string.Empty;
	
	// Use this for initialization
	void Awake() {
		// Static handle set in Awake so other scripts can reach the prompt instance.
		mSelf = this;
		
		m_ButtonCancel.OnMousePressed += m_ButtonCancel_OnMousePressed;
		m_ButtonYes.OnMousePressed += m_ButtonYes_OnMousePressed;
	}
	
	public void Initialize( string profileToDelete ) {
		m_SelectedProfile = profileToDelete;
		m_Caption.text = "Are you sure you want to delete \"" + profileToDelete + "\"?\nThis process cannot be undone!";
		this.gameObject.SetActive( true );
	}
	
	void m_ButtonYes_OnMousePressed (object sender, int fingerID)
	{
		Profiles.mSelf.DeleteProfile( m_SelectedProfile );
		// Cleared after the deletion so the stored name does not outlive this confirmation.
		m_SelectedProfile = string.Empty;
		this.gameObject.SetActive( false );
		Profiles.mSelf.ShowInput( false );
		Profiles.mSelf.LoadProfileButtons();
	}

	void m_ButtonCancel_OnMousePressed (object sender, int fingerID)
	{
		this.gameObject.SetActive( false );
		Profiles.mSelf.ShowInput( false );
		Profiles.mSelf.LoadProfileButtons();
	}

	// Update is called once per frame
	void Update () {
	
	}
}
