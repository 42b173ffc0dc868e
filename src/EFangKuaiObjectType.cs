// GamePropsScript imports this namespace for the fight constants.
namespace Photon.LoadBalancing.CustomAuthentication.Extensions
{
    /// <summary>
    /// Kind of piece in the props fight, as the ints the server sends: block, ball, bomb.
    /// </summary>
    public static class EFangKuaiObjectType
    {
        public const int FangKuai = 1;
        public const int YinBao = 2;
        public const int BaoZha = 3;
    }
}
