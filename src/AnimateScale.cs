/*
 * Animates the local scale as a factor of the scale the object had at Awake, where 1 is that
 * original size. m_CurrentScalePercentage moves from m_MinScalePercentage toward
 * m_MaxScalePercentage by m_Increment per second, and it shrinks if the min is the larger of the
 * two. AnimateAndStop halts at the target, PingPong swaps the two bounds so it heads back, and
 * Loop jumps back to the min and repeats. Equal bounds make AnimateAndStop and PingPong do
 * nothing.
 */
using UnityEngine;

public class AnimateScale : MonoBehaviour
{
    public enum AnimationType
    {
        AnimateAndStop,
        PingPong,
        Loop,
    }

    private Transform m_LocalTransform;

    private Vector3 m_DefaultScale;

    public float m_MinScalePercentage;
    public float m_MaxScalePercentage;
    public float m_Increment;

    private float m_CurrentScalePercentage;

    private Vector3 m_MinScale;
    private Vector3 m_MaxScale;

    public AnimationType m_AnimationType;

    private void Awake()
    {
        m_LocalTransform = transform;
        // Every later scale is this captured scale times a factor, so the Awake scale must be the
        // intended full size.
        m_DefaultScale = m_LocalTransform.localScale;

        // The object takes the min factor from the start. For example, a min of 0.5 halves it
        // before its first frame.
        m_CurrentScalePercentage = m_MinScalePercentage;
        m_LocalTransform.localScale = m_DefaultScale * m_CurrentScalePercentage;
    }

    /// <summary>
    /// These set the scale directly but leave m_CurrentScalePercentage unchanged, so the next
    /// Update in any running mode overwrites them.
    /// </summary>
    public void ScaleToMin()
    {
        m_LocalTransform.localScale = m_DefaultScale * m_MinScalePercentage;
    }

    public void ScaleToMax()
    {
        m_LocalTransform.localScale = m_DefaultScale * m_MaxScalePercentage;
    }

    public void ScaleToDefault()
    {
        m_LocalTransform.localScale = m_DefaultScale;
    }

    private void Update()
    {
        switch (m_AnimationType)
        {
            case AnimationType.AnimateAndStop:
                if (m_MinScalePercentage < m_MaxScalePercentage)
                {
                    // The value stops only after passing the max, so the final scale can overshoot
                    // by one frame's step. For example, 0.98 plus 2 times 0.02 seconds ends at
                    // 1.02.
                    if (m_CurrentScalePercentage < m_MaxScalePercentage)
                    {
                        m_CurrentScalePercentage += m_Increment * Time.deltaTime;
                        m_LocalTransform.localScale = m_DefaultScale * m_CurrentScalePercentage;
                    }
                }
                else if (m_MinScalePercentage > m_MaxScalePercentage)
                {
                    if (m_CurrentScalePercentage > m_MaxScalePercentage)
                    {
                        m_CurrentScalePercentage -= m_Increment * Time.deltaTime;
                        m_LocalTransform.localScale = m_DefaultScale * m_CurrentScalePercentage;
                    }
                }
                break;
            case AnimationType.PingPong:
                if (m_MinScalePercentage < m_MaxScalePercentage)
                {
                    if (m_CurrentScalePercentage < m_MaxScalePercentage)
                    {
                        m_CurrentScalePercentage += m_Increment * Time.deltaTime;
                        m_LocalTransform.localScale = m_DefaultScale * m_CurrentScalePercentage;
                    }
                    else
                    {
                        // Swapping the public bounds makes the other branch run from the next
                        // frame on, so the value shrinks back toward the old min. The inspector
                        // fields show the swapped values.
                        float tempPercentage = m_MaxScalePercentage;
                        m_MaxScalePercentage = m_MinScalePercentage;
                        m_MinScalePercentage = tempPercentage;
                    }
                }
                else if (m_MinScalePercentage > m_MaxScalePercentage)
                {
                    if (m_CurrentScalePercentage > m_MaxScalePercentage)
                    {
                        m_CurrentScalePercentage -= m_Increment * Time.deltaTime;
                        m_LocalTransform.localScale = m_DefaultScale * m_CurrentScalePercentage;
                    }
                    else
                    {
                        float tempPercentage = m_MaxScalePercentage;
                        m_MaxScalePercentage = m_MinScalePercentage;
                        m_MinScalePercentage = tempPercentage;
                    }
                }
                break;
            case AnimationType.Loop:
                if (m_MinScalePercentage < m_MaxScalePercentage)
                {
                    if (m_CurrentScalePercentage < m_MaxScalePercentage)
                    {
                        m_CurrentScalePercentage += m_Increment * Time.deltaTime;
                        m_LocalTransform.localScale = m_DefaultScale * m_CurrentScalePercentage;
                    }
                    else
                    {
                        // The scale is not rewritten on this frame; it catches up on the next
                        // frame's step from the min.
                        m_CurrentScalePercentage = m_MinScalePercentage;
                    }
                }
                else if (m_MinScalePercentage > m_MaxScalePercentage)
                {
                    if (m_CurrentScalePercentage > m_MaxScalePercentage)
                    {
                        m_CurrentScalePercentage -= m_Increment * Time.deltaTime;
                        m_LocalTransform.localScale = m_DefaultScale * m_CurrentScalePercentage;
                    }
                    else
                    {
                        m_CurrentScalePercentage = m_MinScalePercentage;
                    }
                }
                else
                {
                    // With equal bounds the value is held at the min, but the transform is not
                    // updated here.
                    m_CurrentScalePercentage = m_MinScalePercentage;
                }
                break;
        }
    }
}
