// Stand-in for UnityEngine.SocialPlatforms: src only imports the namespace, and a namespace
// exists in an assembly only through a type, so it holds the platform interface alone.
namespace UnityEngine.SocialPlatforms
{
	public interface ISocialPlatform
	{
	}
}
