using System.Collections.Generic;
using UnityEngine;
using Worlds;

namespace ScriptableObjects
{
    /// <summary>
    /// Display data and chapter gifts per world; entry Id-1 belongs to the world with that Id.
    /// </summary>
    [CreateAssetMenu(fileName = "Worlds Data", menuName = "Crosswords/Worlds Display Data", order = 53)]
    public class WorldsData : ScriptableObject
    {
        public List<WorldItem> Worlds = new List<WorldItem>();
    }
}
