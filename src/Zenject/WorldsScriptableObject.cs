/*
 * Asset that holds a ProgressModel, which starts as a fresh instance.
 */
using Models;
using UnityEngine;

namespace Zenject
{
    [CreateAssetMenu(fileName = "Worlds Data", menuName = "Crosswords/Worlds Data", order = 52)]
    public class WorldsScriptableObject : ScriptableObject
    {
        public ProgressModel ProgressModel = new ProgressModel();
    }
}
