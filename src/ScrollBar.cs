/*
 * Turns a 3D scroll bar's thumb position along a bounded track into a fraction from 0 to 1 and
 * reports it through OnScroll. Awake caches the track mesh's bounds as the hit area, creates
 * hidden notch instances, hooks the optional arrow buttons to OnNext and picks a camera.
 * Initialize must run before use: it sets the travel limits through SetYBounds or SetXBounds,
 * which also narrow the hit area to that range. Update drags the thumb while the mouse is held,
 * and SetPositionForCount or SetPositionForPercentage place it from code. Both paths clamp the
 * thumb and raise OnScroll with the same fraction formula.
 */
using System;
using UnityEngine;

public class ScrollBar : MonoBehaviour
{
    /// <summary>
    /// World-space gap kept between an arrow button and the end of the thumb's travel.
    /// </summary>
    const float arrowGap = 0.025f;

    public enum ScrollDirection
    {
        Vertical = 0,
        Horizontal
    }

    public ScrollDirection m_ScrollDirection = ScrollDirection.Vertical;

    Vector2 m_ScrollButtonOffsetSize = Vector2.zero;

    ScrollBarButton m_ScrollBarButton;
    MeshRenderer m_MeshRenderer_ScrollBarButton;
    MeshRenderer m_MeshRenderer;
    Transform m_LocalTransform;

    /// <summary>
    /// Length of the travel range in either direction (a height or a width); every fraction is a
    /// distance divided by this.
    /// </summary>
    float m_scrollHeight;

    /// <summary>
    /// Only checked in Update, to log a message when dragging starts before Initialize.
    /// </summary>
    bool m_InitCalled = false;
    bool m_Dragging = false;

    public MeshRenderer m_NotchPrefab;
    public int m_MaxNotches = 0;
    MeshRenderer[] m_Notches;

    public event OnScroll_EventHandler OnScroll;
    public event OnNext_EventHandler OnNext;

    public Clickable3DObject m_UpArrow;
    public Clickable3DObject m_DownArrow;

    void Awake()
    {
        m_LocalTransform = transform;

        m_ScrollBarButton = GetComponentInChildren<ScrollBarButton>();
        m_MeshRenderer = GetComponent<MeshRenderer>();

        // Initial hit area; SetYBounds or SetXBounds later narrow one axis of it to the travel
        // range.
        m_ScrollableBounds = m_MeshRenderer.bounds;

        m_MeshRenderer_ScrollBarButton = m_ScrollBarButton.GetComponent<MeshRenderer>();

        // Notches are created once and hidden, up to m_MaxNotches; InitNotches can show no more
        // than were made here.
        if (m_MaxNotches > 0 && m_NotchPrefab != null)
        {
            // initialize all the notches
            m_Notches = new MeshRenderer[m_MaxNotches];
            for (var i = 0; i < m_MaxNotches; i++)
            {
                m_Notches[i] = Instantiate(m_NotchPrefab) as MeshRenderer;
                m_Notches[i].gameObject.SetActive(false);
            }
        }

        if (m_UpArrow != null)
        {
            m_UpArrow.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_UpArrow_OnMouseUp);
        }

        if (m_DownArrow != null)
        {
            m_DownArrow.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_DownArrow_OnMouseUp);
        }

        SetCameraForTag(m_CameraTag);
    }

    public void SetCameraForTag(string camerTag)
    {
        m_CameraTag = camerTag;
        // An empty or unmatched tag falls back to the first camera in Camera.allCameras.
        GameObject cam = !string.IsNullOrEmpty(m_CameraTag) ? GameObject.FindGameObjectWithTag(m_CameraTag) : null;
        if (cam == null)
        {
            m_Camera = Camera.allCameras[0];
        }
        else
        {
            m_Camera = cam.GetComponent<Camera>();
        }
    }

    void m_DownArrow_OnMouseUp(object sender, int fingerID)
    {
        // The arrows don't move the thumb themselves; the OnNext listener decides, e.g. by calling
        // IncrementUp or IncrementDown.
        if (OnNext != null)
            OnNext(this, false);
    }

    void m_UpArrow_OnMouseUp(object sender, int fingerID)
    {
        if (OnNext != null)
            OnNext(this, true);
    }


    void OnDisable()
    {
        // Hides the notches and ends any drag, so a new drag after re-enabling has to start inside
        // the hit area.
        if (m_Notches != null && m_Notches.Length > 0)
        {
            for (var i = 0; i < m_Notches.Length; i++)
            {
                if (m_Notches[i] != null)
                {
                    m_Notches[i].gameObject.SetActive(false);
                }
            }
        }

        m_Dragging = false;
    }

    public void Initialize()
    {
        m_InitCalled = true;

        // This assumes the scroll bars pivot point is in the lower left
        m_ScrollButtonOffsetSize = new Vector2(m_MeshRenderer_ScrollBarButton.bounds.size.x*.6f, m_MeshRenderer_ScrollBarButton.bounds.size.y*.6f);

        // The ends are inset by 0.6 of the thumb's size plus any arrow allowance, e.g. a thumb 0.5
        // high stays 0.3 from each edge when there are no arrows.
        switch (m_ScrollDirection)
        {
            case ScrollDirection.Vertical:
                // Vertical travel runs from the top (fraction 0) down to the bottom (fraction 1).
                SetYBounds(m_MeshRenderer.bounds.max.y - m_ScrollButtonOffsetSize.y - (m_UpArrow != null ? m_UpArrow.GetComponent<Renderer>().bounds.size.y + arrowGap : 0f), m_MeshRenderer.bounds.min.y + m_ScrollButtonOffsetSize.y + (m_DownArrow != null ? m_UpArrow.GetComponent<Renderer>().bounds.size.y + arrowGap : 0f));
                break;

            case ScrollDirection.Horizontal:
                // Horizontal travel runs from the left (fraction 0) to the right (fraction 1).
                SetXBounds(m_MeshRenderer.bounds.min.x + m_ScrollButtonOffsetSize.x + (m_UpArrow != null ? m_UpArrow.GetComponent<Renderer>().bounds.size.x + arrowGap : 0f), m_MeshRenderer.bounds.max.x - m_ScrollButtonOffsetSize.x - (m_DownArrow != null ? m_UpArrow.GetComponent<Renderer>().bounds.size.x + arrowGap : 0f));
                break;
        }

        m_Dragging = false;
    }

    public void InitNotches(int totalNotches)
    {
        switch (m_ScrollDirection)
        {
            case ScrollDirection.Vertical:
                break;

            case ScrollDirection.Horizontal:
                float scrollWidth = m_ScrollableBounds.size.x;
                // Uses the narrowed hit area, so after Initialize this is the travel width; e.g. a
                // width of 2 with 4 notches spaces them 0.5 apart, the first one a thumb-width
                // right of m_Left. totalNotches must not exceed the notches made in Awake;
                // vertical bars get no notches.
                m_PegGap = scrollWidth / totalNotches;

                Vector3 pegPos = m_ScrollableBounds.min;
                pegPos.z -= .01f;
                pegPos.x = m_Left + m_MeshRenderer_ScrollBarButton.bounds.size.x;
                pegPos.y = transform.position.y;
                
                for (var i = 0; i < totalNotches; i++)
                {
                    m_Notches[i].gameObject.SetActive(true);
                    m_Notches[i].transform.position = pegPos;
                    pegPos.x += m_PegGap;
                }

                break;
        }
    }


    void Update()
    {
        // A drag starts only on a press inside the hit area, then continues while the button is
        // held even if the pointer leaves it. No drag starts or continues while a store item is
        // being dragged.
        if (Input.GetMouseButton(0) && !StoreWindowItemDragable.IsDragging)
        {
            if (m_Dragging || IsMouseInBounds())
            {
                m_Dragging = true;
                PositionToMouse();

                if (!m_InitCalled)
                {
                    Debug.Log("intiailize must be called first");
                }
            }
        }
        else
        {
            m_Dragging = false;
        }
    }

    Bounds m_ScrollableBounds;
    public string m_CameraTag;
    Camera m_Camera;
    float m_PegGap;
    float m_Top;
    float m_Bottom;
    float m_Left;
    float m_Right;

    public bool IsMouseInBounds()
    {
        // Tests the pointer ray against the axis-aligned hit box, not against the mesh itself.
        Ray ray = m_Camera.ScreenPointToRay(Input.mousePosition);
        return m_ScrollableBounds.IntersectRay(ray);
    }

    void PositionToMouse()
    {
        if (m_LocalTransform != null)
        {
            Vector3 pos = m_ScrollBarButton.m_Transform.position;
            // Keeps the bar's screen depth, so ScreenToWorldPoint maps the pointer to a world
            // point at the bar's distance from the camera.
            Vector3 tempPos = m_Camera.WorldToScreenPoint(m_LocalTransform.position);

            tempPos.x = Input.mousePosition.x;
            tempPos.y = Input.mousePosition.y;

            tempPos = m_Camera.ScreenToWorldPoint(tempPos);

            switch (m_ScrollDirection)
            {
                case ScrollDirection.Vertical:

                    pos.y = tempPos.y;
                    if (pos.y > m_Top)
                    {
                        pos.y = m_Top;
                    }
                    else if (pos.y < m_Bottom)
                    {
                        pos.y = m_Bottom;
                    }

                    m_ScrollBarButton.m_Transform.position = pos;

                    if (OnScroll != null)
                    {
                        // Fraction measured from the top, e.g. top 1, bottom -1 and the thumb at 0
                        // gives 0.5.
                        float tempHeight = m_Top - pos.y;
                        OnScroll(this, m_ScrollBarButton, tempHeight / m_scrollHeight);
                    }

                    break;

                case ScrollDirection.Horizontal:

                    pos.x = tempPos.x;
                    if (pos.x < m_Left)
                    {
                        pos.x = m_Left;
                    }
                    else if (pos.x > m_Right)
                    {
                        pos.x = m_Right;
                    }

                    m_ScrollBarButton.m_Transform.position = pos;

                    if (OnScroll != null)
                    {
                        // Fraction measured from the left; m_scrollHeight holds the width here.
                        float tempHeight = pos.x - m_Left;
                        OnScroll(this, m_ScrollBarButton, tempHeight / m_scrollHeight);
                    }

                    break;
            }
        }
    }

    public int GetCountForPosition(float max)
    {
        // Truncates, e.g. max 10 at a fraction of 0.37 gives 3.
        return (int)(max * CurrentPercentage);
    }

    public float CurrentPercentage
    {
        get
        {
            // Returns 0 before Awake has cached the transform.
            if (m_LocalTransform != null)
            {
                switch (m_ScrollDirection)
                {
                    case ScrollDirection.Vertical:
                        return (m_Top - m_ScrollBarButton.m_Transform.position.y) / m_scrollHeight;

                    case ScrollDirection.Horizontal:
                        return (m_ScrollBarButton.m_Transform.position.x - m_Left) / m_scrollHeight;
                }
            }

            return 0f;
        }
    }

    public void IncrementUp(float max)
    {
        // Up means toward the top or left end, where counts are lower, so the count goes down by
        // one; e.g. at 3 of 10 this moves to 2.
        SetPositionForCount(GetCountForPosition(max) - 1, max);
    }

    public void IncrementDown(float max)
    {
        SetPositionForCount(GetCountForPosition(max) + 1, max);
    }

    public void SetPositionForCount(float amount, float max)
    {
        // Clamps the count first, e.g. 12 of 10 becomes 1.0. A max of 0 gives 0/0 = NaN, which the
        // NaN checks below turn into the start position.
        SetPositionForPercentage(Mathf.Clamp(amount, 0, max) / max);
    }

    public void SetPositionForPercentage(float percentage)
    {
        try
        {
            percentage = Mathf.Clamp01(percentage);

            if (m_LocalTransform != null)
            {
                // Nudges the thumb slightly past the exact point, so the reported fraction is a
                // little above count/max and a truncating listener gets the intended count rather
                // than one less; e.g. 1 of 10 reports just over 0.1.
                float offset = 0.001f;

                Vector3 pos = m_ScrollBarButton.m_Transform.position;
                
                switch (m_ScrollDirection)
                {
                    case ScrollDirection.Vertical:

                        pos.y = m_Top - ((m_scrollHeight * percentage) + offset);

                        if (pos.y > m_Top)
                            pos.y = m_Top;
                        else if (pos.y < m_Bottom)
                            pos.y = m_Bottom;

                        // NaN passes through Clamp01 and the range checks because every comparison
                        // with it is false; here it is replaced by the start of the track.
                        if (float.IsNaN(pos.y))
                            pos.y = m_Top;

                        m_ScrollBarButton.m_Transform.position = pos;

                        if (OnScroll != null)
                        {
                            float tempHeight = m_Top - pos.y;
                            OnScroll(this, m_ScrollBarButton, tempHeight / m_scrollHeight);
                        }

                        break;

                    case ScrollDirection.Horizontal:

                        pos.x = m_Left + (m_scrollHeight * percentage) + offset;

                        if (pos.x < m_Left)
                            pos.x = m_Left;
                        else if (pos.x > m_Right)
                            pos.x = m_Right;

                        if (float.IsNaN(pos.x))
                            pos.x = m_Left;

                        m_ScrollBarButton.m_Transform.position = pos;

                        if (OnScroll != null)
                        {
                            float tempHeight = pos.x - m_Left;
                            OnScroll(this, m_ScrollBarButton, tempHeight / m_scrollHeight);
                        }

                        break;
                }
            }
        }
        catch (Exception e)
        {
            // Exceptions are swallowed, and only the editor logs them.
            if (Application.isEditor)
            {
                Debug.LogError(e.Message);
            }
        }
    }

    /// <summary>
    /// Also moves the button to the top and shrinks the hit bounds to the travel range. Callers
    /// pass top above bottom.
    /// </summary>
    public void SetYBounds(float top, float bottom)
    {
        m_Top = top;
        m_Bottom = bottom;

        Vector3 pos = m_ScrollBarButton.m_Transform.position;
        pos.y = top;
        m_ScrollBarButton.m_Transform.position = pos;

        // Travel length, used as the divisor for every fraction.
        m_scrollHeight = m_Top - m_Bottom;

        Vector3 bmin = m_ScrollableBounds.min;
        Vector3 bmax = m_ScrollableBounds.max;
        bmin.y = m_Bottom;
        bmax.y = m_Top;
        // The hit area now spans only the travel range on this axis.
        m_ScrollableBounds.SetMinMax(bmin, bmax);
    }

    /// <summary>
    /// Horizontal counterpart of SetYBounds: the thumb moves to the left end, the range becomes
    /// right minus left and the hit area narrows to it; left is expected to be below right.
    /// </summary>
    public void SetXBounds(float left, float right)
    {
        m_Left = left;
        m_Right = right;

        Vector3 pos = m_ScrollBarButton.m_Transform.position;
        pos.x = m_Left;
        m_ScrollBarButton.m_Transform.position = pos;

        m_scrollHeight = m_Right - m_Left;

        Vector3 bmin = m_ScrollableBounds.min;
        Vector3 bmax = m_ScrollableBounds.max;
        bmin.x = m_Left;
        bmax.x = m_Right;
        m_ScrollableBounds.SetMinMax(bmin, bmax);
    }

    public void ResetScrollButton()
    {
        // Moves the thumb to the start without raising OnScroll, so listeners keep their last
        // value until the next move.
        switch (m_ScrollDirection)
        {
            case ScrollDirection.Vertical:
                Vector3 pos = m_ScrollBarButton.m_Transform.position;
                pos.y = m_Top;
                m_ScrollBarButton.m_Transform.position = pos;
                break;

            case ScrollDirection.Horizontal:
                pos = m_ScrollBarButton.m_Transform.position;
                pos.x = m_Left;
                m_ScrollBarButton.m_Transform.position = pos;
                break;
        }
    }

    /// <summary>
    /// The fraction is 0 at the top or left end and 1 at the bottom or right end.
    /// </summary>
    public delegate void OnScroll_EventHandler(ScrollBar sender, ScrollBarButton button, float scrollPercentage);
    public delegate void OnNext_EventHandler(ScrollBar sender, bool up);
}
