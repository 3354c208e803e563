// Stand-in for UnityEngine's Screen: a 960x640 landscape screen; the host may change its size with
// SetResolution.
namespace UnityEngine
{
	public sealed class Screen
	{
		static int s_Width = 960;
		static int s_Height = 640;

		public static int width
		{
			get { return s_Width; }
		}

		public static int height
		{
			get { return s_Height; }
		}

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			s_Width = width;
			s_Height = height;
		}
	}
}
