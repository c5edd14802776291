/*
 * Runs the control-settings panel: a radio group of style buttons, identified by their caption
 * text, sets PlayerShip's control style and a wrapped description, while a slider sets movement
 * speed. Tilt-only widgets let the player invert forward motion and calibrate a tilt center from
 * the accelerometer. Awake loads saved options before reading them into the widgets, and each
 * change is written back to SharedCode.GameOptions or PlayerShip at once.
 */
using UnityEngine;

public class ControlType : MonoBehaviour
{


    /// <summary>
    /// Characters per line before FormatCaption wraps; spaces are not counted.
    /// </summary>
    const int limit = 60;

	/// <summary>
	/// Top of the sensitivity slider's speed range.
	/// </summary>
	public static float mMaxMoveSpeed = 7f;
	public static float mDefaultMoveSpeed = 5.5f;


	public TextMesh m_DescriptionText;
	public ScrollBar m_SensitivityScrollbar;
	public TextMesh m_SensitivityText;
	public static ControlType mSelf;

	void Awake()
	{
		mSelf = this;

        // Options must load before the checkbox reads mInvertForward below.
        SharedCode.GameOptions.Load();
        PlayerShip.LoadControlSettings();

		m_InvertForwardCheckbox.SetChecked(SharedCode.GameOptions.mInvertForward);
		m_InvertForwardCheckbox.OnCheckChanged += new Clickable3DCheckbox.OnCheckChanged_EventHandler(m_InvertForwardCheckbox_OnCheckChanged);

        m_SensitivityScrollbar.OnScroll += new ScrollBar.OnScroll_EventHandler(m_SensitivityScrollbar_OnScroll);

        for (int i = 0; i < m_MainButtons.Length; i++)
		{
            m_MainButtons[i].OnMousePressed += new HoldableButton.OnMousePressed_EventHandler(ControlType_OnMousePressed);
		}

		m_Calibrate.OnMousePressed += new HoldableButton.OnMousePressed_EventHandler(m_Calibrate_OnMousePressed);
	}

	void m_InvertForwardCheckbox_OnCheckChanged(object sender, bool checkedState)
	{
		SharedCode.GameOptions.mInvertForward = checkedState;
		SharedCode.GameOptions.Save();
	}

	/// <summary>
	/// The first press starts calibration and Update shows the live angle; the second press saves
	/// it.
	/// </summary>
	void m_Calibrate_OnMousePressed(HoldableButton sender)
	{
		m_Calibrating = !m_Calibrating;
		sender.SetState(m_Calibrating);
		SetCalibrationButtonCaption();

		if (!m_Calibrating)
		{
			EndCalibration();
		}
	}

	void EndCalibration()
	{
		// Displayed angles are offset by 90 and shown without decimals. Example: a saved angle of
		// 120 reads "Tilt Center: 30".
		SharedCode.GameOptions.mTiltAngle = CurrentAngle;
		SharedCode.GameOptions.Save();
		m_Orientation_Text.text = "Tilt Center: " + (SharedCode.GameOptions.mTiltAngle - 90).ToString("n0");

		m_Calibrating = false;
		m_Calibrate.SetState(m_Calibrating);
		SetCalibrationButtonCaption();
	}

	void SetCalibrationButtonCaption()
	{
		m_Calibrate.m_TextMesh.text = m_Calibrating ? "Apply" : "Calibrate";
	}

	float CurrentAngle
	{
		get
		{
			return SharedCode.GetRollDegreesForInputAcceleration(Input.acceleration);
		}

	}

	void OnDisable()
	{
		// Leaving the panel mid-calibration saves the current angle rather than discarding it.
		if (m_Calibrating)
		{
			EndCalibration();
		}
		
	}

    void m_SensitivityScrollbar_OnScroll(ScrollBar sender, ScrollBarButton button, float scrollPercentage)
    {
        // Maps slider position to speed, kept between 0.01 and mMaxMoveSpeed. Example: 0.5 of 7
        // gives 3.5.
        PlayerShip.SetMoveSpeed(Mathf.Clamp(ControlType.mMaxMoveSpeed * scrollPercentage, 0.01f,  ControlType.mMaxMoveSpeed));
        SetMoveSpeedCaption();
    }

	void Start()
	{
        // The scrollbar is initialized before being placed at the current speed as a fraction of
        // the maximum.
        m_SensitivityScrollbar.Initialize();
        m_SensitivityScrollbar.SetPositionForCount(PlayerShip.mUserSetMoveSpeed, ControlType.mMaxMoveSpeed);

        SetMoveSpeedCaption();

		m_Orientation_Text.text = "Tilt Center: " + (SharedCode.GameOptions.mTiltAngle - 90).ToString("n0");
    }

    void SetMoveSpeedCaption()
    {
        // Shows speed times ten, truncated; 5.5 reads 55.
        m_SensitivityText.text = "Movement speed: " + (int)(PlayerShip.mUserSetMoveSpeed * 10);
    }

	public HoldableButton[] m_MainButtons;

	void ControlType_OnMousePressed(HoldableButton sender)
	{
		// Turns the pressed button on and all others off.
		for (int i = 0; i < m_MainButtons.Length; i++)
		{
            m_MainButtons[i].SetState(sender.Equals(m_MainButtons[i]));
		}

		string message = string.Empty;
		
		bool supportsAccel = SystemInfo.supportsAccelerometer;
		
		// These tilt widgets appear only when Tilt is chosen and the device reports an
		// accelerometer.
		m_InvertForwardCheckbox.gameObject.SetActive(sender.m_TextMesh.text == "Tilt" && supportsAccel);
		m_Calibrate.gameObject.SetActive(sender.m_TextMesh.text == "Tilt" && supportsAccel);
		m_Orientation_Text.gameObject.SetActive(sender.m_TextMesh.text == "Tilt" && supportsAccel);
		m_OrientationCaption_Text.gameObject.SetActive(sender.m_TextMesh.text == "Tilt" && supportsAccel);
		

		// Reset to white so the red of an earlier unsupported-tilt message does not carry over.
		m_DescriptionText.GetComponent<Renderer>().material.color = Color.white;
        switch (sender.m_TextMesh.text)
        {
            case "Touch":
                PlayerShip.SetControlStyle(PlayerShip.ControlStyle.Touch);
                message = "Touch provides the most precise control over the ship.\n\nThe player ship will always fly slightly to the right of the players finger.";
                break;
            case "Swipe":
                PlayerShip.SetControlStyle(PlayerShip.ControlStyle.Swipe);
                message = "Swipe provides flexibilty on location of your finger relative to the ship.\n\nThe player ship will always fly at an offset from where you first touched the screen.";
                break;
            case "Stick":
                PlayerShip.SetControlStyle(PlayerShip.ControlStyle.Thumbstick);
                message = "The thumbstick is the most challenging but may be beneficial when using a tablet.";
                break;
            case "Tilt":
                // The accelerometer style is applied even without the hardware; only the
                // description changes and turns red.
                PlayerShip.SetControlStyle(PlayerShip.ControlStyle.Accelerometer);
                if (supportsAccel)
                {
                    message = "Tilt uses the devices accelerometer to move the ship.\n\nWeapons will automatically fire at all times while using this control type.";
                }
            else
                {
					m_DescriptionText.GetComponent<Renderer>().material.color = Color.red;
                    message = "Tilt is not supported on this device.\n\nAcceleometer hardware is required for this control type.";
                }
                break;       
        }

        m_DescriptionText.text = FormatCaption(message);
	}
	
	bool m_Calibrating = false;
	
	
	public TextMesh m_Orientation_Text;
	public TextMesh m_OrientationCaption_Text;
	
	public HoldableButton m_Calibrate;
	public Clickable3DCheckbox m_InvertForwardCheckbox;
	
    /// <summary>
    /// Wraps by summing word lengths: when the running total reaches limit a newline goes before
    /// the word, and a word already holding a newline just restarts the count. Example: after 57
    /// characters a 5-letter word makes 62, so it starts a new line. Every word gets a trailing
    /// space, so the result ends with one.
    /// </summary>
    string FormatCaption(string caption)
    {
        string newCaption = string.Empty;
        string[] split = caption.Split(new string[] { " " }, System.StringSplitOptions.None);

        int lineCount = 0;

        for (int i = 0; i < split.Length; i++)
        {
            lineCount += split[i].Length;

            if (lineCount >= limit || split[i].Contains("\n"))
            {
                lineCount = 0;

                if (split[i].Contains("\n") == false)
                {
                    newCaption += "\n";
                    // The word opening the new line counts toward it.
                    lineCount = split[i].Length;
                }
            }

            newCaption += split[i] + " ";

        }

        return newCaption;
    }

    public void Show()
    {
        for (int i = 0; i < m_MainButtons.Length; i++)
        {
            // Replays the press on the button for the current style to refresh the panel; the
            // "Undefined" caption matches no button and leaves it unchanged.
            if (m_MainButtons[i].m_TextMesh.text == GetCaptionForStyle(PlayerShip.mControlStyle))
            {
                ControlType_OnMousePressed(m_MainButtons[i]);
                break;
            }
        }
    }

    string GetCaptionForStyle(PlayerShip.ControlStyle style)
    {
        switch (style)
        {
            case PlayerShip.ControlStyle.Accelerometer:
                return "Tilt";
            case PlayerShip.ControlStyle.Swipe:
                return "Swipe";
            case PlayerShip.ControlStyle.Thumbstick:
                return "Stick";
            case PlayerShip.ControlStyle.Touch:
                return "Touch";
            default:
                return "Undefined";
        }
    }

    void Update()
    {
        if (m_Calibrating)
        {
            m_Orientation_Text.text = "Current Angle: " + (CurrentAngle - 90).ToString("n0");
        }

    }
}
