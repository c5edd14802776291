/*
 * Collects log messages into a list drawn on screen, only in debug builds. Log appends only while
 * the single instance exists and is enabled, and OnEnable disables it outside debug builds, which
 * also stops OnGUI drawing.
 */
using UnityEngine;
using System.Collections.Generic;

public class AddInsDebugger : MonoBehaviour
{
    private static AddInsDebugger mSelf;

    public GUIStyle m_TextStyle;
    private List<string> m_Log = new List<string>();

    void Awake()
    {
        mSelf = this;
    }

    public static void Log(string message)
    {
        if (mSelf != null && mSelf.enabled)
        {
            mSelf.m_Log.Add(message);
        }
    }

    void OnEnable()
    {
        if (!Debug.isDebugBuild)
            enabled = false;
    }

    void OnDestroy()
    {
        mSelf = null;
    }

    void OnGUI()
    {
        if (mSelf != null)
        {
            GUI.Label(new Rect(10, 10, Screen.width, Screen.height), new GUIContent(string.Join("\n\n", mSelf.m_Log.ToArray())), m_TextStyle);            
        }        
    }    
}
