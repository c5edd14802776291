/*
 * Shows a single yes/cancel prompt: Show sets the caption and stores an argument and source
 * object, and either button raises OnResponse before hiding the prompt and clearing them.
 */
using UnityEngine;

public class ConfirmationPrompt : MonoBehaviour
{
    public static ConfirmationPrompt mSelf;

    public Clickable3DObject m_ButtonCancel;
    public Clickable3DObject m_ButtonYes;

    public TextMesh m_Caption;

    object m_Args;
    object m_Source;

    public object Args
    {
        get
        {
            return m_Args;
        }

    }

    public object Source
    {
        get
        {
            return m_Source;
        }

    }

    /// <summary>
    /// cancelled is false for Yes and true for Cancel.
    /// </summary>
    public delegate void OnResponse_EventHandler(ConfirmationPrompt sender, bool cancelled);

    public event OnResponse_EventHandler OnResponse;

    void Awake()
    {
        mSelf = this;

        m_ButtonCancel.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_ButtonCancel_OnMouseUp);
        m_ButtonYes.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_ButtonYes_OnMouseUp);
    }

    void m_ButtonYes_OnMouseUp(object sender, int fingerID)
    {
        if (OnResponse != null)
        {
            OnResponse(this, false);
        }

        // Args and Source are reset after the event, so handlers must read them inside OnResponse.
        Hide();
        Reset();
    }

    void m_ButtonCancel_OnMouseUp(object sender, int fingerID)
    {
        if (OnResponse != null)
        {
            OnResponse(this, true);
        }

        Hide();
        Reset();
    }

    void Start()
    {
        // The prompt starts hidden until Show is called.
        Hide();
    }

    public void Show(string message, object args)
    {
        // The two-argument form leaves Source null.
        Show(message, args, null);
    }

    public void Reset()
    {
        m_Args = null;
        m_Source = null;
    }
    public void Show(string message, object args, object source )
    {
        m_Caption.text = message;
        m_Args = args;
        m_Source = source;

        this.gameObject.SetActive(true);

    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

	void Update()
	{

	}
}
