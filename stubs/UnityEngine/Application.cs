// Stand-in for UnityEngine's Application, Screen, SystemInfo and QualitySettings (an Android player).
namespace UnityEngine
{
	public static class Application
	{
		public static bool isEditor { get { return false; } }
		/// <summary>
		/// This is always Android here; Unity reports the platform the player runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string loadedLevelName { get; internal set; } = "";
		public static string lastOpenedURL { get; internal set; }

		// takes effect at the end of the frame (Engine.OnLoadLevel builds the scene)
		public static void LoadLevel(string name) { Engine.s_PendingLevel = name; }
		public static void OpenURL(string url) { lastOpenedURL = url; }
	}

	public enum RuntimePlatform { WindowsPlayer = 2, Android = 11 }

	public static class Screen
	{
		public static int width { get; set; } = 960;
		public static int height { get; set; } = 640;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
	}

	public enum ScreenOrientation { LandscapeLeft = 3, LandscapeRight = 4 }

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier { get { return "0123456789abcdef"; } }
		public static string deviceModel { get { return "Stand-in Device"; } }
		public static string operatingSystem { get { return "Android OS 4.4.2 / API-19"; } }
		public static bool supportsAccelerometer { get { return true; } }
	}

	public enum QualityLevel { Fastest = 0, Fast = 1, Simple = 2, Good = 3, Beautiful = 4, Fantastic = 5 }

	public static class QualitySettings
	{
		public static QualityLevel currentLevel { get; set; } = QualityLevel.Simple;
	}
}
