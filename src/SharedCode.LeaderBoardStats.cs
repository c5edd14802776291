public static partial class SharedCode
{
	/// <summary>
	/// Totals earned since the last leaderboard upload (WebInterface.StartUploadLeaderboardScores).
	/// </summary>
	public static class LeaderBoardStats
	{
		public enum StatType
		{
			goldEarned,
			stars,
			missionCompletions,
			timePlayedInSeconds
		}

		static float[] mValues = new float[4];

		public static void IncrementValue(StatType type, float value)
		{
			mValues[(int)type] += value;
		}

		/// <summary>
		/// The total of this type waiting to be uploaded.
		/// </summary>
		public static float GetValue(StatType type)
		{
			return mValues[(int)type];
		}

		public static bool WaitingToUpload
		{
			get
			{
				foreach (float value in mValues)
					if (value > 0f)
						return true;

				return false;
			}
		}

		/// <summary>
		/// The server took the totals; counting starts again from zero.
		/// </summary>
		public static void UploadComplete()
		{
			for (int i = 0; i < mValues.Length; i++)
				mValues[i] = 0f;
		}
	}
}
