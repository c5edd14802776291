/*
 * Acts as a tab bar for the menu: pressing a main button selects it, hides every sub-menu and
 * activates the one whose label matches the button text. The last chosen label is kept in a static
 * field, so Initialize can reopen the same tab later.
 */
using UnityEngine;
using System;

public class MenuOverlay : MonoBehaviour {
	public HoldableButton[] m_MainButtons;
	public static MenuOverlay mSelf;

	public static string mLastSelectedMenu = "Mission";

	// Use this for initialization
	void Start () {
		mSelf = this;

		for(int i=0; i < m_MainButtons.Length; i++) {
			// Handlers are attached in Start, so each button's press reaches
			// MenuOverlay_OnMousePressed only after this runs.
			m_MainButtons[i].OnMousePressed += new HoldableButton.OnMousePressed_EventHandler(MenuOverlay_OnMousePressed);
		}
	}

	void MenuOverlay_OnMousePressed (HoldableButton sender) {
		for(int i=0; i < m_MainButtons.Length; i++) {
			// Only the pressed button is given state true; all others are set false.
			m_MainButtons[i].SetState(sender.Equals(m_MainButtons[i]));
		}

		HideAll();
		mLastSelectedMenu = sender.m_TextMesh.text;
		// Routing matches the button's displayed text exactly; an unlisted label only hides
		// everything.
		switch(sender.m_TextMesh.text) {
		case "Controls":
			ControlType.mSelf.gameObject.SetActive(true);
			ControlType.mSelf.Show();
			break;
		case "Options":
			OptionsMenu.mSelf.gameObject.SetActive(true);
			break;
		case "Graphics":
			GraphicsType.mSelf.gameObject.SetActive(true);
			GraphicsType.mSelf.Show();
			break;
		case "Mission":
			MissionMenu.mSelf.gameObject.SetActive(true);
			MissionMenu.mSelf.Show();
			break;
		}
	}

	public void Initialize() {
		string autoStartPrompt = mLastSelectedMenu;

		// The Mission tab is restored only when the menu was opened from gameplay; otherwise
		// Controls opens. If no button label matches, nothing is selected.
		if(mLastSelectedMenu == "Mission" && InventoryHUD_BG.mSelf.m_MenuSource != InventoryHUD_BG.MenuSource.Gameplay) {
			autoStartPrompt = "Controls";
		}

		for(int i=0; i < m_MainButtons.Length; i++) {
			if(m_MainButtons[i].m_TextMesh.text == autoStartPrompt) {
				MenuOverlay_OnMousePressed(m_MainButtons[i]);
				break;
			}
		}
	}

	public void HideAll() {
		ExitPrompt.mSelf.gameObject.SetActive(false);
		ControlType.mSelf.gameObject.SetActive(false);
		GraphicsType.mSelf.gameObject.SetActive(false);
		MissionMenu.mSelf.gameObject.SetActive(false);

		OptionsMenu.mSelf.gameObject.SetActive(false);

	}

	// Update is called once per frame
	void Update () {
	
	}
}
