// GamePropsScript imports this namespace for the fight constants.
namespace Photon.LoadBalancing.CustomAuthentication.Extensions
{
    /// <summary>
    /// Skill codes of the props fight (GamePropsScript), the same numbers as EPropsCode: active skills
    /// 1 to 9, passive skills from 51.
    /// </summary>
    public static class EPropsType
    {
        public const int Smoke = 1;
        public const int Shied = 2;
        public const int ClockReset = 3;
        public const int ClockInvalid = 4;
        public const int CriticalStrike = 5;
        public const int Aggregation = 6;
        public const int ChaosIndex = 7;
        public const int ChaosFangkuaiForSelf = 8;
        public const int ChaosFangkuaiForOther = 9;
        public const int PassiveAttack = 51;
        public const int PassiveShied = 52;
        public const int PassiveDisturb = 53;
        public const int PassiveRemove = 54;
        public const int PassiveResurgence = 55;
    }
}
