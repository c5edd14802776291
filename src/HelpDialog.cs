/*
 * A paged help dialog. Show stores the pages, turns off the inventory HUD buttons, activates the
 * dialog, points its clickables at the given camera tag and shows page one. The Ok button doubles
 * as Next and closes on the last page, while Prev steps back. Hide turns the HUD buttons back on
 * only if the HUD is active.
 */
using UnityEngine;

public class HelpDialog : MonoBehaviour 
{
	public static HelpDialog mSelf;
	public TextMesh m_Title;
	public TypingText m_Caption;
	public TextMesh m_PageText;
	public Clickable3DObject m_OkButton;
	public Clickable3DObject m_PrevButton;
	public Clickable3DObject m_CloseButton;
	string[] m_Pages;
	int m_PageIndex;
	public AudioClip m_PageSwitchingSound = null;
	public AudioClip m_OpenDialog = null;
	public AudioClip m_CloseDialog = null;

	void Awake()
	{
		mSelf = this;
		m_OkButton.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_OkButton_OnMouseUp);
		m_PrevButton.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_PrevButton_OnMouseUp);
		m_CloseButton.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_CloseButton_OnMouseUp);
		
		transform.parent = null; //required to disable it as child gets deactivated when parent does
	}

	/// <summary>
	/// Points every child clickable found here at the camera with this tag, setting both the stored
	/// tag and the camera.
	/// </summary>
	public void SetCameraLayer(string cameraTag)
	{
		Clickable3DObject[] clickables = gameObject.GetComponentsInChildren<Clickable3DObject>();
		Debug.Log(clickables.Length);
		foreach (Clickable3DObject c in clickables)
		{
			c.m_CameraTag = cameraTag;
			c.SetCameraForTag(cameraTag);
		}
	}

	void m_CloseButton_OnMouseUp(object sender, int fingerID)
	{
		Audio_CloseDialog();
 		Hide();
	}

	void Audio_PlaySwitch()
	{
		if (m_PageSwitchingSound != null && SharedCode.GameOptions.mSoundOn)
			AudioSource.PlayClipAtPoint(m_PageSwitchingSound, Vector3.zero, SharedCode.GameOptions.SoundVolume);
	}

	void Audio_OpenDialog()
	{
		if (m_OpenDialog != null && SharedCode.GameOptions.mSoundOn)
			AudioSource.PlayClipAtPoint(m_OpenDialog, Vector3.zero, SharedCode.GameOptions.SoundVolume);
	}

	void Audio_CloseDialog()
	{
		if (m_CloseDialog != null && SharedCode.GameOptions.mSoundOn)
			AudioSource.PlayClipAtPoint(m_CloseDialog, Vector3.zero, SharedCode.GameOptions.SoundVolume);
	}

	void m_PrevButton_OnMouseUp(object sender, int fingerID)
	{
		// Prev on the first page plays no sound but still redraws the page.
		if (m_PageIndex > 0)
		{
			m_PageIndex--;
			Audio_PlaySwitch();
		}
		ShowCurrentPage();
	}

	void m_OkButton_OnMouseUp(object sender, int fingerID)
	{
		// Example with 3 pages: clicks move the index 0→1→2, and the next click closes the dialog.
		if (m_PageIndex < m_Pages.Length-1)
		{
			m_PageIndex++;
			Audio_PlaySwitch();
			ShowCurrentPage();
		}
		else
		{
			Audio_CloseDialog();
			Hide();
		}
	}

	void Start () 
	{
		// Clears the text and then hides, so the dialog stays invisible until Show.
		m_Caption.SetText(string.Empty, true);
		m_Title.text = string.Empty;
		Hide();
	}

	void Update () 
	{
	}
 
	public void Hide()
	{
		if (InventoryHUD_BG.mSelf.gameObject.active)
			InventoryHUD_BG.mSelf.ToggleClickableButtons(true);

       	gameObject.SetActive(false);
	}

	public void Show(string title, string cameraTag, string[] pages)
	{
		// The pages array must have at least one entry, because ShowCurrentPage reads m_Pages[0]
		// right away.
		m_PageIndex = 0;
		m_Pages = pages;

		// HUD buttons are disabled before activation so that clicks don't reach the inventory
		// while the dialog is open.
		InventoryHUD_BG.mSelf.ToggleClickableButtons(false);
       	gameObject.SetActive(true);
 
       	SetCameraLayer(cameraTag);
       	m_Title.text = title;
		m_PrevButton.enabled = true;
		m_OkButton.enabled = true;
		m_CloseButton.enabled = true;

		Audio_OpenDialog();
		ShowCurrentPage();
	}

	void ShowCurrentPage()
	{
		// Example: index 1 of 3 pages displays "2 / 3".
		m_PageText.text = (m_PageIndex + 1) + " / " + m_Pages.Length;
		m_Caption.SetText( m_Pages[m_PageIndex]  );
		
		// Prev is hidden on the first page, and the forward button reads "Ok" only on the last
		// page.
		m_PrevButton.gameObject.SetActive(m_PageIndex > 0);
		m_OkButton.m_Text.text = m_PageIndex == m_Pages.Length-1 ? "Ok" : "Next";
	}
}
