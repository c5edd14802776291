// Stand-in for UnityEngine's legacy Animation, AnimationClip and AnimationState (state is kept; nothing moves).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4 }

	public sealed class AnimationClip : Object { }

	public sealed class AnimationState
	{
		public AnimationClip clip { get; internal set; }
		public string name { get; internal set; }
		public float speed = 1f;
		public float time;
		public bool enabled;
		public WrapMode wrapMode;
	}

	public sealed class Animation : Behaviour
	{
		public AnimationClip clip;
		public WrapMode wrapMode;
		[System.NonSerialized] Dictionary<string, AnimationState> m_States;

		Dictionary<string, AnimationState> States
		{
			get
			{
				if (m_States != null) return m_States;
				m_States = new Dictionary<string, AnimationState>();
				if (clip != null) m_States[clip.name] = new AnimationState { clip = clip, name = clip.name, wrapMode = wrapMode };
				return m_States;
			}
		}

		public AnimationState this[string name] { get { AnimationState s; return States.TryGetValue(name, out s) ? s : null; } }
		/// <summary>
		/// Time never advances here, so this stays true until Stop; Unity clears it when a Once
		/// clip ends.
		/// </summary>
		public bool isPlaying { get { foreach (AnimationState s in States.Values) if (s.enabled) return true; return false; } }

		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string animation)
		{
			AnimationState s = this[animation];
			if (s == null) return false;
			foreach (AnimationState o in States.Values) o.enabled = false;
			s.enabled = true;
			return true;
		}
		public void Stop() { foreach (AnimationState s in States.Values) { s.enabled = false; s.time = 0f; } }
		public void Rewind() { foreach (AnimationState s in States.Values) s.time = 0f; }
	}
}
