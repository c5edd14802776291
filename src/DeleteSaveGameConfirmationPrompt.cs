/*
 * Asks for confirmation before a save slot is deleted. Initialize keeps the slot ID and shows a
 * separate caption, then Yes deletes that slot through SaveSlots while Cancel leaves it, and both
 * hide the prompt and reload the save slot list.
 */
using UnityEngine;

public class DeleteSaveGameConfirmationPrompt : MonoBehaviour {
	
	public static DeleteSaveGameConfirmationPrompt mSelf;
	public Clickable3DObject m_ButtonCancel;
	public Clickable3DObject m_ButtonYes;
	public TextMesh m_Caption;
	string m_SelectedSaveGameID = string.Empty;
	
	// Use this for initialization
	void Awake() {
		mSelf = this;
		
		m_ButtonCancel.OnMousePressed += m_ButtonCancel_OnMousePressed;
		m_ButtonYes.OnMousePressed += m_ButtonYes_OnMousePressed;
	}
	
	/// <summary>
	/// ID picks the slot to delete; caption is only the text shown between the quotes.
	/// </summary>
	public void Initialize( string ID, string caption ) {
		m_SelectedSaveGameID = ID;
		m_Caption.text = "Are you sure you want to delete \"" + caption + "\"?\nThis process cannot be undone!";
		this.gameObject.SetActive( true );
	}
	
	void m_ButtonYes_OnMousePressed (object sender, int fingerID)
	{
		SaveSlots.mSelf.DeleteSaveSlot( m_SelectedSaveGameID );
		m_SelectedSaveGameID = string.Empty;
		this.gameObject.SetActive( false );
		SaveSlots.mSelf.LoadSaveSlots();
	}

	void m_ButtonCancel_OnMousePressed (object sender, int fingerID)
	{
		this.gameObject.SetActive( false );
		SaveSlots.mSelf.LoadSaveSlots();
	}

	// Update is called once per frame
	void Update () {
	
	}
}
