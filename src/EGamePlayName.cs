// GamePropsScript imports this namespace for the fight constants.
namespace Photon.LoadBalancing.CustomAuthentication.Extensions
{
    /// <summary>
    /// The two seats of a fight, as named in the room properties.
    /// </summary>
    public static class EGamePlayName
    {
        public const string play1 = "play1";
        public const string play2 = "play2";
    }
}
