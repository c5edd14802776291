// NOTE: MusicController should be placed on a Sound Option Game Object to persist beyond scene loads

using UnityEngine;

/// <summary>
/// Singleton music player; the static methods all act on the instance kept across scene loads
/// and silently do nothing while none exists.
/// </summary>
[RequireComponent(typeof (AudioSource))]
public class MusicController : MonoBehaviour {	
	//Music Clips 
	public AudioClip[] m_AudioClips;
	
	//Effect Clips
	public AudioClip[] m_EffectClips;
	
	//Music Enumeration
	public enum Clip{
		MissionComplete,
		IntroSong,
		StandardBattle,
		BossBattle,
		AsteroidSequence,
	}
	
	//Effect Clips
	public enum EffectClip{
		None,
		MenuButtonPress,
		MissionAnchorPress,
		AddInPurchaseComplete,
		AddInPurchaseFailed
	}
	
    //State enumeration
    public enum State {None, FadingOut, FadingIn}
    private State m_State;

    //Fade speed
    private float m_FadeSpeed = 0;

    //Fade Variables
    private Clip? m_NextClip;
    
    // MusicController Reference 
	public static MusicController mSelf;
	
	/// <summary>
	/// Shared ceiling for music volume: Play resets to it, fade-in stops at it and fade-out starts
	/// from it.
	/// </summary>
	static float mInitialVolume = 0.25f;
	
	void Awake() {
		// The instance kept from an earlier scene goes on playing; a later scene's copy goes.
		if (mSelf != null && mSelf != this)
		{
			Destroy(gameObject);
			return;
		}
		mSelf = this;
		
		// Keeps the music playing across scene loads.
		DontDestroyOnLoad(mSelf.gameObject);
		
		Play(Clip.IntroSong, true);
	}
	
	public static void SetInitialVolume(float volume)
	{
		mInitialVolume = volume;
		// Only lowers the current volume; raising the ceiling takes effect on the next Play or
		// fade.
		if (mSelf != null && mSelf.GetComponent<AudioSource>().volume > mInitialVolume)
		{
			mSelf.GetComponent<AudioSource>().volume = mInitialVolume;
		}
	}
	
	public static void PlayEffect (EffectClip clip, float volume)
	{
		PlayEffect(clip, volume, Vector3.zero);
	}
	
	public static void PlayEffect (EffectClip clip, float volume, Vector3 position)
	{
		if (mSelf != null && clip!= EffectClip.None && SharedCode.GameOptions.mSoundOn)
		{
			// The enum value indexes m_EffectClips directly, so the array must keep the EffectClip
			// order, with a placeholder at index 0 for None.
			AudioSource.PlayClipAtPoint(mSelf.m_EffectClips[(int)clip], position, volume * SharedCode.GameOptions.SoundVolume);
		}
	}
	
	public static void Play (Clip clip, bool loop )
	{
		if (mSelf == null || !SharedCode.GameOptions.mSoundOn)
		{
			return;
		}
		
		// Clips beyond the end of m_AudioClips are ignored instead of throwing, so the array may
		// be shorter than the Clip enum.
		if (mSelf.m_AudioClips.Length > (int)clip)
		{
			if (mSelf.GetComponent<AudioSource>() != null && mSelf.GetComponent<AudioSource>().isPlaying)
			{
				// Asking for the clip already playing does nothing, so the track never restarts
				// and its volume is left as it is.
				if (mSelf.GetComponent<AudioSource>().clip == mSelf.m_AudioClips[(int)clip])
				{
					return;
				}
				else
				{
					mSelf.GetComponent<AudioSource>().Stop();
				}
			}
			
			switch(clip)
			{
			    case Clip.IntroSong: 
				    // This resets the volume to the ceiling, so a fade-in that starts a new track
				    // must set the volume to zero after this call to take effect.
				    mSelf.GetComponent<AudioSource>().volume = mInitialVolume;
				    mSelf.GetComponent<AudioSource>().clip = mSelf.m_AudioClips[(int)clip];
				    break;
				
			    default:
				    mSelf.GetComponent<AudioSource>().volume = mInitialVolume;
				    mSelf.GetComponent<AudioSource>().clip = mSelf.m_AudioClips[(int)clip];
				    break;
			}
			
			mSelf.GetComponent<AudioSource>().loop = loop;
			mSelf.GetComponent<AudioSource>().Play();
			
		}
	}
	
	public static void Stop()
	{
		if (mSelf != null && mSelf.GetComponent<AudioSource>() != null)
		{
			// Lets the current pass of the track finish instead of cutting it off.
			mSelf.GetComponent<AudioSource>().loop = false;
		}	
	}
	
	public static void StopImmediately()
	{
		if (mSelf != null && mSelf.GetComponent<AudioSource>() != null)
		{
			mSelf.GetComponent<AudioSource>().Stop();
		}	
	}
	

    /// <summary>
    /// Starts the fade in.  This will start a music track and raise the volume to a given level over a predetermined number of seconds.
    /// </summary>
    /// <param name="clip">
    /// A <see cref="MusicController.Clip"/>
    /// </param>
    /// <param name="fadeSpeed">
    /// A <see cref="System.Single"/>
    /// </param>
    public static void StartFadeIn(Clip clip, float fadeSpeed)
    {
		if (mSelf == null || !SharedCode.GameOptions.mSoundOn)
		{
			return;
		}
		
        // A new track starts at the ceiling here and is zeroed below; a track already playing
        // keeps its volume until then.
        Play(clip, true);

        //set start conditions
        if (mSelf.m_State == State.None)
        {
            // The volume only drops to zero when no fade is running, so interrupting a fade-out
            // continues upward from the current level.
            mSelf.GetComponent<AudioSource>().volume = 0;
        }

        mSelf.m_State = State.FadingIn;
        mSelf.m_FadeSpeed = fadeSpeed;
    }

    /// <summary>
    /// Starts the fade out.  
    /// </summary>
    /// <param name="fadeSpeed">
    /// A <see cref="System.Single"/>
    /// </param>
    public static void StartFadeOut(float fadeSpeed)
    {
        StartFadeOut(fadeSpeed, null);
    }

    /// <summary>
    /// Starts the fade out.  
    /// </summary>
    /// <param name="fadeSpeed">
    /// A <see cref="System.Single"/>
    /// </param>
    /// 
    /// <param name="nextClip">
    /// A <see cref="MusicController.Clip"/>
    /// </param>
    public static void StartFadeOut(float fadeSpeed, Clip? nextClip)
    {
		if (mSelf == null || !SharedCode.GameOptions.mSoundOn)
		{
			return;
		}
		
        mSelf.m_NextClip = nextClip;

        if (mSelf.m_State == State.None)
        {
            // A new fade-out starts from the ceiling unless a fade is already running, in which
            // case it continues from the current level.
            mSelf.GetComponent<AudioSource>().volume = mInitialVolume;
        }
		
        mSelf.m_State = State.FadingOut;
        mSelf.m_FadeSpeed = fadeSpeed;
    }
	

    void FixedUpdate()
    {
        switch (m_State)
        {
            case State.FadingIn:
                if (GetComponent<AudioSource>().volume < mInitialVolume)
                {
                    // The clamp's lower bound is the current volume, so the level only rises. For
                    // example, a speed of 0.5 at a 0.02 s step adds 0.01 per step, so it reaches
                    // 0.25 in about 0.5 s.
                    GetComponent<AudioSource>().volume = Mathf.Clamp(GetComponent<AudioSource>().volume + Time.deltaTime * m_FadeSpeed, GetComponent<AudioSource>().volume, mInitialVolume);
                }
                else
                {
                    FadeEnded();
                }
                break;

            case State.FadingOut:
                if (GetComponent<AudioSource>().volume > 0.0f)
                {
                    GetComponent<AudioSource>().volume = Mathf.Clamp(GetComponent<AudioSource>().volume - Time.deltaTime * m_FadeSpeed, 0.0f, mInitialVolume);
                }
                else
                {
                    FadeEnded();
                }
                break;
        }

    }


    void FadeEnded()
    {
        switch (m_State)
        {
            case State.FadingIn:
                break;

            case State.FadingOut:
                GetComponent<AudioSource>().Stop();
                GetComponent<AudioSource>().loop = false;

                // The queued clip is cleared after use so a later fade-out without a next clip
                // does not replay it.
                if (MusicController.mSelf.m_NextClip != null)
                {
                    Play(MusicController.mSelf.m_NextClip.Value, true);
                    MusicController.mSelf.m_NextClip = null;
                }

                break;
        }

        m_State = State.None;
    }

   
}
