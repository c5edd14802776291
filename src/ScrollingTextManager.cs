/*
 * Keeps a fixed pool of ScrollingText objects, created once in Awake and handed out through static
 * methods, so callers never instantiate text themselves. A pooled item is free while IsActive is
 * false. Handing one out calls Show on it, and the hide methods return active items to the pool.
 * Every static method needs Awake to have run first, since Awake sets the singleton and fills the
 * shared array.
 */
using UnityEngine;

public class ScrollingTextManager : MonoBehaviour {

	public enum MaterialColor{
		White,
		Red,
		Green,
		Yellow,
		Cyan,
}
    public static ScrollingTextManager mSelf;
    public int m_MaxScrollingText = 15;
 
    public Material[] m_ColorMaterials;
    public ScrollingText m_ScrollingTextPrefab;
    private static ScrollingText[] m_ScrollingText;

    public static Material GetMaterialForColor(MaterialColor color)
    {
        // The enum order must match the array order: Red (value 1) reads element 1.
        return mSelf.m_ColorMaterials[(int)color];
    }

	void Awake()
	{
		mSelf = this;

		// The pool size is fixed here, so later changes to m_MaxScrollingText do not resize it.
		m_ScrollingText = new ScrollingText[m_MaxScrollingText];
		for( int i = 0; i< m_ScrollingText.Length; ++i)
		{
			m_ScrollingText[i] = Instantiate(m_ScrollingTextPrefab) as ScrollingText;
		}
	}

	/// <summary>
	/// Returns the first free item after calling Show on it. When every item is active, it returns
	/// false and the out value stays null.
	/// </summary>
	public static bool GetAvailableScrollingText( out ScrollingText scrollingText )
	{
		scrollingText = null;
		for( int i = 0; i < m_ScrollingText.Length; ++i)
		{
			if (!m_ScrollingText[i].IsActive)
			{
				scrollingText = m_ScrollingText[i];
				scrollingText.Show();
				return true;
			}
		}
		return false;
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public static int CountActiveScrollingTextForCaption(string caption)
    {
        int count = 0;

        for (int i = 0; i < m_ScrollingText.Length; ++i)
        {
            if (m_ScrollingText[i].IsActive &&
                m_ScrollingText[i].Caption == caption)
            {
                count++;
            }
        }

        return count;
    }

    public static void HideActiveScrollingText()
    {
        for (int i = 0; i < m_ScrollingText.Length; ++i)
        {
            if (m_ScrollingText[i].IsActive)
            {
                m_ScrollingText[i].Hide();
            }
        }
    }

    public static void HideActiveScrollingTextForCaption(string caption)
    {
        for (int i = 0; i < m_ScrollingText.Length; ++i)
        {
            if (m_ScrollingText[i].IsActive &&
                m_ScrollingText[i].Caption == caption)
            {
                m_ScrollingText[i].Hide();
            }
        }
    }
}
