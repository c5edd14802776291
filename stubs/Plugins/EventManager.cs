// Stand-in for the effects package's event hub: listeners register per event id and are called when it is posted.
using System;
using System.Collections.Generic;

public class EventManager
{
	public enum EventID { LOD_SETTING_CHANGED }

	static EventManager mInstance = new EventManager();
	public static EventManager Instance
	{
		get { return mInstance; }
	}

	Dictionary<EventID, Action> m_Listeners = new Dictionary<EventID, Action>();

	public void AddListener(EventID id, Action listener)
	{
		Action current;
		m_Listeners.TryGetValue(id, out current);
		m_Listeners[id] = current + listener;
	}

	public void RemoveListener(EventID id, Action listener)
	{
		Action current;
		if (m_Listeners.TryGetValue(id, out current))
			m_Listeners[id] = current - listener;
	}

	public void PostEvent(EventID id)
	{
		Action listeners;
		if (m_Listeners.TryGetValue(id, out listeners) && listeners != null)
			listeners();
	}
}
