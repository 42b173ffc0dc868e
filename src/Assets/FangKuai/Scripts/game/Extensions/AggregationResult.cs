/*
 * Plain serializable record of one block index, a color, a count and an array of index strings.
 */
using UnityEngine;

namespace Assets.FangKuai.Scripts.game.Extensions
{
    [System.Serializable]
    class AggregationResult
    {
        public string fangKuaiIndex;
        public int color;
        public int count;
        public string[] removeArray;
    }
}
