// Stand-in for the plug-ins' native-to-script relay: a store's or ad network's answer reaches the scripts on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class PluginRelay : MonoBehaviour
{
	static PluginRelay mSelf;
	List<Action> m_Pending = new List<Action>();

	internal static void Post(Action answer)
	{
		if (mSelf == null)
		{
			GameObject relay = new GameObject("PluginRelay");
			DontDestroyOnLoad(relay);
			mSelf = relay.AddComponent<PluginRelay>();
		}
		mSelf.m_Pending.Add(answer);
	}

	void Update()
	{
		Action[] due = m_Pending.ToArray();
		m_Pending.Clear();
		foreach (Action answer in due)
			answer();
	}
}
