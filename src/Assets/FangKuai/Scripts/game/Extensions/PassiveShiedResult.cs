/*
 * Holds a single list of index strings; not marked Serializable.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Assets.FangKuai.Scripts.game.Extensions
{
    class PassiveShiedResult
    {
        public List<string> indexList;
    }
}
