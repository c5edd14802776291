// Stand-in for UnityEngine's Time (advanced by Engine.Step).
namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static int frameCount { get; private set; }

		internal static void Advance(float dt)
		{
			frameCount++;
			deltaTime = dt;
			time += deltaTime;
		}

		internal static void Clear()
		{
			time = deltaTime = 0f;
			frameCount = 0;
		}
	}
}
