// Stand-in for the engine's social API user profile (not the engine): the members the game reads.
namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
    }
}
