using UnityEngine;

/// <summary>
/// Modal offer of the advanced ranks add-in; pauses the game while visible. Unlocking opens the
/// shop on the ADD-INS page, declining leads to the confirmation prompt.
/// </summary>
public class AdvancedRankPrompt : MonoBehaviour
{
	public static AdvancedRankPrompt mSelf;

	public Clickable3DObject m_Button_Unlock;
	public Clickable3DObject m_Button_NoThanks;

	void Awake()
	{
		mSelf = this;

		m_Button_Unlock.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_Button_Unlock_OnMouseUp);
		m_Button_NoThanks.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_Button_NoThanks_OnMouseUp);
	}

	void Start()
	{
		// Starts hidden; Show activates it.
		Hide();
	}

	void m_Button_Unlock_OnMouseUp(object sender, int fingerID)
	{
		Hide();

		// The offer comes at a level-up in play; the shop resumes play on closing, as when opened
		// from the HUD.
		InventoryHUD_BG.mSelf.Show(InventoryHUD_BG.MenuSource.Gameplay);
		InventoryHUD_BG.mSelf.ToggleMenuForCaption("ADD-INS");
	}

	void m_Button_NoThanks_OnMouseUp(object sender, int fingerID)
	{
		// The confirmation is shown before hiding, so the game stays paused.
		AdvancedRanksConfirmationPrompt.mSelf.Show();
		Hide();
	}

	public void Show()
	{
		PauseButton.mGamePaused = true;

		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
