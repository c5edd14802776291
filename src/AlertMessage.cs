/*
 * A singleton alert panel that fades in, shows a tinted title and message, and fades out after a
 * set time. Show stores the texts, starts a two-second fade-in and records when it was shown. When
 * the fade-in completes, the title is set to blink and the message is typed out. Update starts a
 * 0.75-second fade-out once the duration has passed, and the completed fade-out hides the object.
 */
using UnityEngine;

public class AlertMessage : MonoBehaviour
{
    public static AlertMessage mSelf;

    private MeshFadeRecursive m_MeshFadeRecursive;
    public AnimateVisibility m_TitleAnimation;
    public TextMesh m_TitleText;
    public TypingText m_MessageText;

    private string m_Title;
    private string m_Message;

    private float m_StartTime;
    private float m_DisplayDuration;

    private void Awake()
    {
        mSelf = this;

        m_MeshFadeRecursive = GetComponent<MeshFadeRecursive>();
        m_MeshFadeRecursive.OnFadeComplete += new MeshFadeRecursive.OnFadeComplete_EventHandler(m_MeshFadeRecursive_OnFadeComplete);
    }

    void m_MeshFadeRecursive_OnFadeComplete(MeshFadeRecursive.FadeState fadeState)
    {
        switch (fadeState)
        {
            case MeshFadeRecursive.FadeState.FadeIn:
                // The title and message are held back until the fade-in reports completion, so the
                // texts appear only once the panel has faded in.
                m_TitleText.text = m_Title;
                m_TitleAnimation.Initialize();
                m_TitleAnimation.m_VisibleDuration = 0.5f;
                m_TitleAnimation.m_HiddenDuration = 0.25f;

                m_MessageText.SetText(m_Message, true);
                break;

            case MeshFadeRecursive.FadeState.FadeOut:
                Hide();
                break;
        }
    }

	// Use this for initialization
	void Start()
	{
        Hide();
	}
	
	// Update is called once per frame
	void Update()
	{
        // A duration of zero or less never starts the fade-out, and resetting it to 0 makes the
        // fade-out start only once. For example, shown at time 10 with duration 3, the fade-out
        // starts on the first frame after time 13.
        if (m_DisplayDuration > 0.0f && m_StartTime + m_DisplayDuration < Time.time)
        {
            m_DisplayDuration = 0;
            m_MeshFadeRecursive.StartFadeOut(0.75f);
        }
	}

    public void Show(string title, string message, Color color, float duration)
    {
        m_StartTime = Time.time;
        m_DisplayDuration = duration;

        gameObject.SetActive(true);

        // Clears any text left from an earlier alert so it does not show during the new fade-in.
        ResetText();

        m_TitleText.GetComponent<Renderer>().material.color = color;
        m_MessageText.GetComponent<Renderer>().material.color = color;

        m_Title = title;
        m_Message = message;

        m_MeshFadeRecursive.StartFadeIn(2.0f);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void ResetText()
    {
        m_TitleText.text = string.Empty;
        m_MessageText.SetText(string.Empty);
    }

    /// <summary>
    /// Only the two text objects are switched on or off; the panel and its fade state stay as they
    /// are.
    /// </summary>
    public void Toggle(bool show)
    {
        m_TitleText.gameObject.SetActive(show);
        m_MessageText.gameObject.SetActive(show);
    }
}
