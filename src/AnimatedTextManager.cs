/*
 * Plays credit captions in order once the screen fade-in completes, launching one every 5 seconds
 * on a free instance from a pool of 10, then shows the advance-difficulty message after the last
 * one.
 */
using UnityEngine;

public class AnimatedTextManager : MonoBehaviour {
	public AnimatedText m_Prefab;
	private AnimatedText[] m_AnimatedTexts;
	private float m_NextLaunch;
	private int m_CaptionIndex;
	private string[] m_Captions;
	private bool m_started;

	void Awake () {
		m_AnimatedTexts = new AnimatedText[10];
		for ( int itr = 0;itr < m_AnimatedTexts.Length;++itr ) {
			m_AnimatedTexts[itr] = Instantiate( m_Prefab ) as AnimatedText;
			m_AnimatedTexts[itr].Kill();
		}

		CreateCaptions();
	}

	private void mSelf_OnFadeComplete ( ScreenFade.FadeState fadeState ) {
		if ( fadeState == ScreenFade.FadeState.FadeIn )
			m_started = true;
	}

	private void CreateCaptions () {
		m_Captions = new string[] {
				"Celestial\nAssault",
				"Created and Developed\nBy\nJordan Hale",
				"Music Composed\nBy\nSam Porter",
				"3D Content\nLicensed Through\nwww.3DRT.com",
				"Sound Effects\nLicensed Through\nwww.soundsnap.com",
				"Thanks to my\nfriends and family\nfor their support\nand encouragement",
				"Special thanks to\nRiley Marsh\nfor putting up\nme through yet\nanother game",
				"And thanks to\nyou for playing\nCelestial!" };
	}

	void Start () {
		ScreenFade.mSelf.OnFadeComplete += new ScreenFade.OnFadeComplete_EventHandler( mSelf_OnFadeComplete );
	}

	void Update () {
		// m_NextLaunch starts at 0, so the first caption launches on the first frame after the
		// fade-in.
		if ( m_started && m_NextLaunch < Time.time ) LaunchNext();
	}

	private void LaunchNext () {
		if ( m_CaptionIndex < m_Captions.Length ) {
			for ( int itr = 0;itr < m_AnimatedTexts.Length;++itr ) {
				// With all 10 instances active, nothing launches until a later frame.
				if ( !m_AnimatedTexts[itr].gameObject.active ) {
					m_AnimatedTexts[itr].Launch( m_Captions[m_CaptionIndex] );
					m_NextLaunch = 5f + Time.time;
					++m_CaptionIndex;
					break;
				}
			}
		} else if ( !AdvanceDifficultyMessage.mSelf.gameObject.active ) {
			// After 8 captions at 0, 5, ... 35 seconds, this runs at about 40 seconds; clearing
			// m_started stops further calls.
			m_started = false;
			AdvanceDifficultyMessage.mSelf.Show();
		}
	}

}
