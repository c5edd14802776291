/*
 * Counts a TextMesh number upward in steps, for tally-style displays. Initialize sets the starting
 * value, the largest step and the minimum seconds between steps. StartAnimation then queues an
 * amount, and Update adds it step by step, raising OnAnimationComplete when nothing is left to
 * add.
 */
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class AnimateNumber : MonoBehaviour
{
    [HideInInspector]
    public TextMesh m_TextMesh;

    private int m_MaxIncrement;
    private int m_CurrentValue;
    private int m_AmountToAdd;

    private float m_LastIncrement;
    private float m_IncrementSpeed;

    #region Delegates
    public delegate void OnAnimationComplete_EventHandler(AnimateNumber sender);
    public event OnAnimationComplete_EventHandler OnAnimationComplete;
    #endregion

    private void Awake()
    {
        m_TextMesh = GetComponent<TextMesh>();
    }

	// Use this for initialization
	void Start()
	{
	
	}

    public void Initialize(int currentValue, int maxIncrement, float incrementSpeed)
    {
        m_MaxIncrement = maxIncrement;

        m_AmountToAdd = 0;
        m_CurrentValue = currentValue;
        m_TextMesh.text = m_CurrentValue.ToString();

        m_IncrementSpeed = incrementSpeed;

        // With this at zero, the first step happens on the first Update in which Time.time exceeds
        // m_IncrementSpeed.
        m_LastIncrement = 0.0f;
    }

    public void StartAnimation(int amount)
    {
        m_AmountToAdd = amount;

        // Update never steps for a zero amount, so completion is raised here at once. A negative
        // amount never steps and raises no event.
        if (amount == 0)
        {
            if (OnAnimationComplete != null)
            {
                OnAnimationComplete(this);
            }
        }
    }
	
	// Update is called once per frame
	void Update()
	{
        if (m_AmountToAdd > 0 && m_LastIncrement + m_IncrementSpeed < Time.time)
        {
            // Each step adds at least 1 and at most m_MaxIncrement. For example, 25 to add with a
            // maximum of 10 adds 10, then 10, then 5.
            int increment = Mathf.Clamp(m_AmountToAdd, 1, m_MaxIncrement);
            m_AmountToAdd -= increment;

            m_CurrentValue += increment;

            m_TextMesh.text = m_CurrentValue.ToString();

            m_LastIncrement = Time.time;

            if (m_AmountToAdd == 0)
            {
                if (OnAnimationComplete != null)
                {
                    OnAnimationComplete(this);
                }
            }
        }
	}
}
