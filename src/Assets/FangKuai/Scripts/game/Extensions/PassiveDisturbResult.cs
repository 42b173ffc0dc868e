/*
 * Holds a single list of FangKuaiInfo entries; not marked Serializable.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Assets.FangKuai.Scripts.game.Extensions
{
    class PassiveDisturbResult
    {
        public List<FangKuaiInfo> indexList;
    }
}
