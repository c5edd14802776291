using UnityEngine;

public static partial class SharedCode
{
	/// <summary>
	/// Device-wide settings kept in PlayerPrefs. They are read the first time they are used, so a
	/// saved "sound off" holds from the first scene on; Save writes them back.
	/// </summary>
	public static class GameOptions
	{
		public static bool mSoundOn = true;
		public static bool mShowDamageCaptions = true;
		public static bool mVerticalLayout = false;
		public static bool mInvertForward = false;
		/// <summary>
		/// Device roll (see GetRollDegreesForInputAcceleration) taken as the centre for tilt
		/// control; 90 is the device lying level.
		/// </summary>
		public static float mTiltAngle = 90f;

		static float mSoundVolume = 1f;
		static float mMusicVolume = 0.25f;

		static GameOptions()
		{
			Load();
		}

		/// <summary>
		/// Turning sound off also stops the music at once.
		/// </summary>
		public static bool SoundOn
		{
			get { return mSoundOn; }
			set
			{
				mSoundOn = value;

				if (!mSoundOn)
					MusicController.StopImmediately();
			}
		}

		public static bool ShowDamageCaptions
		{
			get { return mShowDamageCaptions; }
			set { mShowDamageCaptions = value; }
		}

		public static bool VerticalLayout
		{
			get { return mVerticalLayout; }
			set { mVerticalLayout = value; }
		}

		/// <summary>
		/// Volume of effects, 0..1.
		/// </summary>
		public static float SoundVolume
		{
			get { return mSoundVolume; }
			set { mSoundVolume = value; }
		}

		/// <summary>
		/// Volume of music, 0..1; it becomes the music player's ceiling.
		/// </summary>
		public static float MusicVolume
		{
			get { return mMusicVolume; }
			set
			{
				mMusicVolume = value;
				MusicController.SetInitialVolume(mMusicVolume);
			}
		}

		public static void Load()
		{
			mSoundOn = PlayerPrefs.GetInt("SoundOn", 1) == 1;
			mShowDamageCaptions = PlayerPrefs.GetInt("ShowDamageCaptions", 1) == 1;
			mVerticalLayout = PlayerPrefs.GetInt("VerticalLayout", 0) == 1;
			mInvertForward = PlayerPrefs.GetInt("InvertForward", 0) == 1;
			mTiltAngle = PlayerPrefs.GetFloat("TiltAngle", 90f);
			mSoundVolume = PlayerPrefs.GetFloat("SoundVolume", 1f);
			MusicVolume = PlayerPrefs.GetFloat("MusicVolume", 0.25f);
		}

		public static void Save()
		{
			PlayerPrefs.SetInt("SoundOn", mSoundOn ? 1 : 0);
			PlayerPrefs.SetInt("ShowDamageCaptions", mShowDamageCaptions ? 1 : 0);
			PlayerPrefs.SetInt("VerticalLayout", mVerticalLayout ? 1 : 0);
			PlayerPrefs.SetInt("InvertForward", mInvertForward ? 1 : 0);
			PlayerPrefs.SetFloat("TiltAngle", mTiltAngle);
			PlayerPrefs.SetFloat("SoundVolume", mSoundVolume);
			PlayerPrefs.SetFloat("MusicVolume", mMusicVolume);
			PlayerPrefs.Save();
		}
	}
}
