/*
 * Serializable record of an attack: four bool flags plus the list of FangKuaiInfo entries it
 * involves.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Assets.FangKuai.Scripts.game.Extensions
{
    [System.Serializable]
    class AttackInfoResult
    {
        public bool isCriticalStrike;

        public bool isPlaySuperSkill;

        public List<FangKuaiInfo> attackInfoList;

        public bool isPassiveAttack;
        public bool isDoomAttack;
    }
}
