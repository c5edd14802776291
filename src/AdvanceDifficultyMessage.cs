/*
 * Shows a fading panel that offers to carry the current save over to another difficulty, with
 * buttons to go back or to advance. Show starts a 2-second mesh fade. When the fade-in completes,
 * the caption is typed, and when a fade-out completes, the object is hidden. Advance opens the
 * difficulty bar capped one level above the current one. Picking a level from the bar resets
 * player info to that level before the scene fades to the mission map.
 */
using UnityEngine;

public class AdvanceDifficultyMessage : MonoBehaviour {
	public static AdvanceDifficultyMessage mSelf;
	public TypingText m_Caption;
	public Clickable3DObject m_Burron_Back, m_Burron_Advance;
	private Clickable3DObject[] m_Clickable3DObjects;
	private MeshFadeRecursive m_MeshFadeRecursive;

	void Awake () {
		mSelf = this;
		m_Burron_Back.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler( m_Burron_Back_OnMouseUp );
		m_Burron_Advance.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler( m_Burron_Advance_OnMouseUp );
		m_Clickable3DObjects = GetComponentsInChildren<Clickable3DObject>();
		m_MeshFadeRecursive = GetComponent<MeshFadeRecursive>();
		m_MeshFadeRecursive.OnFadeComplete += new MeshFadeRecursive.OnFadeComplete_EventHandler( m_MeshFadeRecursive_OnFadeComplete );
	}

	private void m_Burron_Advance_OnMouseUp ( object sender, int fingerID ) {
		// Clicks are ignored while the difficulty bar is open.
		if ( DifficultySelectionBar.mSelf.gameObject.active ) return;

		// One level above the current difficulty, held at Insane when already there.
		SaveSlots.Difficulty selectedDifficulty = ( (int)SaveSlots.mCurrentDifficulty < (int)SaveSlots.Difficulty.Insane )
		                                          ? SaveSlots.mCurrentDifficulty + 1
		                                          : SaveSlots.mCurrentDifficulty;

		DifficultySelectionBar.SetMaxDifficulty( selectedDifficulty );
		DifficultySelectionBar.mSelf.Show( selectedDifficulty,false );
	}

	private void m_MeshFadeRecursive_OnFadeComplete ( MeshFadeRecursive.FadeState fadeState ) {
		switch ( fadeState ) {
		case MeshFadeRecursive.FadeState.FadeIn:
			m_Caption.SetText( GetCaption() );
			break;
		case MeshFadeRecursive.FadeState.FadeOut: Hide();
			return;
		}
	}

	private void m_Burron_Back_OnMouseUp ( object sender, int fingerID ) {
		if ( DifficultySelectionBar.mSelf.gameObject.active ) return;
		
		ExitScene();
	}
	
	private void ExitScene () {
		ScreenFade.mSelf.StartFadeOut( "MissionMap",2f );
		// Disabling every clickable child stops further clicks during the 2-second fade.
		foreach ( Clickable3DObject item in m_Clickable3DObjects )
			item.enabled = false;
	}

	void Start () {
		m_Caption.SetText( string.Empty );
		// Starts hidden until Show is called; the handlers attached in Awake stay attached while
		// the object is inactive.
		Hide();
		DifficultySelectionBar.mSelf.OnDifficultySelected += new DifficultySelectionBar.OnDifficultySelected_EventHandler( mSelf_OnDifficultySelected );
	}

	private void mSelf_OnDifficultySelected ( object sender,SaveSlots.Difficulty selectedDifficulty,bool createNew) {		
		SharedCode.PlayerInfo.ResetToNewDifficulty( selectedDifficulty );		
		ExitScene();
	}

	void Update () {
	}

	private string GetCaption () {
		// The shown level is the enum's integer value plus one, so a value of 0 reads as "1".
		return "You completed the game on difficulty level \"" + ( (int)SaveSlots.mCurrentDifficulty + 1 ) + "\"\n"
			+ "You may now continue the current save on a different difficulty\n"
				+ "and keep your current stats, inventory and gold.\n"
					+ "Your stars and completed missions will all be reset.";
	}

	public void Show () {
		gameObject.SetActive( true );
		m_MeshFadeRecursive.StartFadeIn( 2f );
	}

	public void Hide () {
		gameObject.SetActive( false );
	}

}
