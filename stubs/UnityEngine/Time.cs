// Stand-in for UnityEngine's Time: a frame clock that EngineHost advances by fixed steps, so runs repeat.
// timeScale scales deltaTime and time; the unscaled values and realtimeSinceStartup advance with frames.
namespace UnityEngine
{
	public sealed class Time
	{
		internal static double s_Time;
		internal static double s_Realtime;
		internal static float s_DeltaTime;
		internal static float s_UnscaledDeltaTime;
		internal static float s_TimeScale = 1f;
		internal static float s_FixedDeltaTime = 0.02f;
		internal static int s_FrameCount;
		internal static bool s_InFixedUpdate;

		public static float deltaTime
		{
			get { return s_InFixedUpdate ? s_FixedDeltaTime : s_DeltaTime; }
		}

		public static float unscaledDeltaTime
		{
			get { return s_UnscaledDeltaTime; }
		}

		public static float time
		{
			// Inside FixedUpdate this still gives the frame's time, unlike Unity, which there
			// gives the fixed step's time (fixedTime).
			get { return (float)s_Time; }
		}

		public static float realtimeSinceStartup
		{
			get { return (float)s_Realtime; }
		}

		public static float timeScale
		{
			get { return s_TimeScale; }
			set { s_TimeScale = value; }
		}

		public static float fixedDeltaTime
		{
			get { return s_FixedDeltaTime; }
			set { s_FixedDeltaTime = value; }
		}

		public static int frameCount
		{
			get { return s_FrameCount; }
		}

		internal static void Advance(float step)
		{
			s_FrameCount++;
			s_UnscaledDeltaTime = step;
			s_DeltaTime = step * s_TimeScale;
			s_Time += s_DeltaTime;
			s_Realtime += step;
		}

		internal static void Reset()
		{
			s_Time = 0;
			s_Realtime = 0;
			s_DeltaTime = 0f;
			s_UnscaledDeltaTime = 0f;
			s_TimeScale = 1f;
			s_FixedDeltaTime = 0.02f;
			s_FrameCount = 0;
			s_InFixedUpdate = false;
		}
	}
}
