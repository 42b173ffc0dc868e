/*
 * Plain record of a user, a position index, a color and a new FangKuaiInfo list; not marked
 * Serializable.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Assets.FangKuai.Scripts.game.Extensions
{
    class ChaosFangkuaiResult
    {
        public string usePeople;

        public string positionIndex;

        public int color;

        public List<FangKuaiInfo> newList;
    }
}
