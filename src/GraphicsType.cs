/*
 * Lets the player pick a graphics quality from holdable buttons matched by their label text. A
 * press highlights that button, shows its description, saves the level to PlayerPrefs under
 * "QualityLevel" and, half a second later, applies the saved level to QualitySettings, showing an
 * applying message meanwhile if the level changes. Show re-presses the button whose label matches
 * the current quality.
 */
using UnityEngine;

public class GraphicsType : MonoBehaviour
{
	#region UI

	public GameObject m_ApplyingMessage = null;

	public TextMesh m_DescriptionText = null;

	public HoldableButton[] m_MainButtons = null;
	#endregion
	
	#region REFERENCES

	public static GraphicsType mSelf = null;

	private const int maxMoveSpeed = 3;

	#endregion

	void Awake()
	{
	}
	
	// Use this for initialization
	void Start()
	{
		mSelf = this;
		
		for (int i = 0; i < m_MainButtons.Length; i++) 
		{
			m_MainButtons[i].OnMousePressed += new HoldableButton.OnMousePressed_EventHandler(GraphicsType_OnMousePressed);
		}

		m_ApplyingMessage.SetActive(false);
	}
	
	void GraphicsType_OnMousePressed(HoldableButton sender)
	{
		//highlight the chosen quality button and reset others
		for (int i = 0; i < m_MainButtons.Length; i++)
		{
			m_MainButtons[i].SetState(sender.Equals(m_MainButtons[i]));
		}

		// Starts from the saved level, so a label matching no case re-saves the stored level and
		// clears the description.
		QualityLevel level = (QualityLevel)PlayerPrefs.GetInt("QualityLevel", (int)QualityLevel.Simple);
		string description = string.Empty;

		switch(sender.m_TextMesh.text)
		{
		case "Fastest":
			level = QualityLevel.Fastest;
			description = "This setting offers the best performance for lower\nend devices that have trouble running smoothly\nat the Normal setting.\n\nIf you are still experiencing performance issues\nafter choosing this settings please send an email\nto support@gamestudio.example and include your device\nmodel and a brief description of the issue.";
			break;
		case "Normal":
			level = QualityLevel.Simple;
			description = "This is the standard graphics quality level.\n\nIf the game is freezing or jumpy try the Fastest\nsetting instead.";
			break;
		case "High Res":
			level = QualityLevel.Fantastic;
			description = "This setting will provide the best graphics quality\nbut may affect performance on mid to low end devices.";
			break;
		}

		m_DescriptionText.text = description;

		PlayerPrefs.SetInt("QualityLevel", (int)level);

		// The message appears only when the level actually changes; ApplyCurrentLevel hides it
		// again.
		if (QualitySettings.currentLevel != level)
		{
			m_ApplyingMessage.SetActive(true);
		}

		// Each scheduled call reads the value saved last, so several quick presses all apply the
		// final choice.
		Invoke("ApplyCurrentLevel", 0.5f);
	}

	void ApplyCurrentLevel()
	{
		QualitySettings.currentLevel = (QualityLevel)PlayerPrefs.GetInt("QualityLevel", (int)QualityLevel.Simple);

		m_ApplyingMessage.SetActive(false);
	}

	string GetCaptionForQuality()
	{
		switch (QualitySettings.currentLevel)
		{
		case QualityLevel.Fastest:
			return "Fastest";
		case QualityLevel.Simple:
			return "Normal";
		case QualityLevel.Fantastic:
			return "High Res";
		}

		// Any other quality level is shown as Normal.
		return "Normal";
	}
	
	//public
	public void Show()
	{
		m_ApplyingMessage.SetActive(false);

		string currentCaption = GetCaptionForQuality();

		for (int i = 0; i < m_MainButtons.Length; i++)
		{
			if (m_MainButtons[i].m_TextMesh.text == currentCaption)
			{
				// Simulates a press, which also re-saves and re-applies the current level.
				GraphicsType_OnMousePressed(m_MainButtons[i]);
			}
		}
	}
	
	// Update is called once per frame
	void Update()
	{
	}
}
