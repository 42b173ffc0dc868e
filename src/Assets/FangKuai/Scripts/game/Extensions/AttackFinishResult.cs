/*
 * Serializable record pairing an isClockInvalid flag with a list of FangKuaiInfo entries.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Assets.FangKuai.Scripts.game.Extensions
{
    [System.Serializable]
    class AttackFinishResult
    {
        public bool isClockInvalid;
        public List<FangKuaiInfo> attackInfoList;
    }
}
