/*
 * Binds the options screen's checkboxes and volume scroll bars to SharedCode.GameOptions. Start
 * sets the checkboxes from the stored options before subscribing, so any events raised during
 * setup go unhandled here. The volume bars are positioned while m_Initializing is true, so only
 * their labels change. Disabling the menu saves the options.
 */
using UnityEngine;

public class OptionsMenu : MonoBehaviour
{
	public static OptionsMenu mSelf;

	public Clickable3DCheckbox m_ItemLayout_Vertical;
	public Clickable3DCheckbox m_ItemLayout_Horizontal;

	public Clickable3DCheckbox m_Sound_On;
	public Clickable3DCheckbox m_Sound_Off;
	public Clickable3DCheckbox m_DamageCaption_On;
	public Clickable3DCheckbox m_DamageCaption_Off;

	public ScrollBar m_MusicVolume;
	public TextMesh m_MusicVolumeValue;
	public ScrollBar m_SoundVolume;
	public TextMesh m_SoundVolumeValue;

	/// <summary>
	/// Stays true until Start has finished positioning the scroll bars.
	/// </summary>
	bool m_Initializing = true;
	
	// Use this for initialization
	void Awake ()
	{
		mSelf = this;
	}

	void OnDisable()
	{
		// Saves on every disable, so changes persist however the menu is closed.
		SharedCode.GameOptions.Save ();
	}

	void m_SoundVolume_OnScroll (ScrollBar sender, ScrollBarButton button, float scrollPercentage)
	{
		if (!m_Initializing) {
			// Volume is stored as a whole percent. For example, 0.427 rounds to 43, which is
			// stored as 0.43.
			SharedCode.GameOptions.SoundVolume = Mathf.RoundToInt (scrollPercentage * 100) * 0.01f;
		}
		m_SoundVolumeValue.text = Mathf.RoundToInt (scrollPercentage * 100).ToString ();
	}

	void m_MusicVolume_OnScroll (ScrollBar sender, ScrollBarButton button, float scrollPercentage)
	{
		if (!m_Initializing) {
			SharedCode.GameOptions.MusicVolume = Mathf.RoundToInt (scrollPercentage * 100) * 0.01f;
		}
		m_MusicVolumeValue.text = Mathf.RoundToInt (scrollPercentage * 100).ToString ();
	}
	void m_Sound_On_OnCheckChanged (object sender, bool checkedState)
	{
		SharedCode.GameOptions.SoundOn = checkedState;
	}
	void m_DamageCaption_On_OnCheckChanged (object sender, bool checkedState)
	{
		SharedCode.GameOptions.ShowDamageCaptions = checkedState;
	}
	void m_ItemLayout_Horizontal_OnCheckChanged (object sender, bool checkedState)
	{
		// Horizontal checked means vertical layout is off, and weapon buttons are repositioned at
		// once.
		SharedCode.GameOptions.VerticalLayout = !checkedState;
		WeaponButton.AssignPositions ();
	}
	void Start ()
	{
		m_Sound_On.SetChecked (SharedCode.GameOptions.mSoundOn);
		m_Sound_Off.SetChecked (!SharedCode.GameOptions.mSoundOn);
		m_DamageCaption_On.SetChecked (SharedCode.GameOptions.mShowDamageCaptions);
		m_DamageCaption_Off.SetChecked (!SharedCode.GameOptions.mShowDamageCaptions);

		// Only the On boxes carry handlers; their checked state decides each option.
		m_Sound_On.OnCheckChanged += new Clickable3DCheckbox.OnCheckChanged_EventHandler(m_Sound_On_OnCheckChanged);
		m_DamageCaption_On.OnCheckChanged += new Clickable3DCheckbox.OnCheckChanged_EventHandler(m_DamageCaption_On_OnCheckChanged);

		m_ItemLayout_Horizontal.SetChecked (!SharedCode.GameOptions.mVerticalLayout);
		m_ItemLayout_Vertical.SetChecked (SharedCode.GameOptions.mVerticalLayout);

		m_ItemLayout_Horizontal.OnCheckChanged += new Clickable3DCheckbox.OnCheckChanged_EventHandler(m_ItemLayout_Horizontal_OnCheckChanged);

		m_MusicVolume.OnScroll += new ScrollBar.OnScroll_EventHandler(m_MusicVolume_OnScroll);
		m_SoundVolume.OnScroll += new ScrollBar.OnScroll_EventHandler(m_SoundVolume_OnScroll);
		m_MusicVolume.Initialize ();
		// Any scroll events raised here only update the label, because m_Initializing is still
		// true.
		m_MusicVolume.SetPositionForCount(SharedCode.GameOptions.MusicVolume, 1);
		m_SoundVolume.Initialize ();
		m_SoundVolume.SetPositionForCount(SharedCode.GameOptions.SoundVolume, 1);
		m_Initializing = false;
	}
	
	// Update is called once per frame
	void Update ()
	{

	}


}
