/*
 * Asset that holds a CompletedLevelsCacheModel, created with the asset so it starts non-null.
 */
using Models;
using UnityEngine;

namespace Zenject
{
    [CreateAssetMenu(fileName = "Levels Data", menuName = "Crosswords/Levels Data", order = 51)]
    public class LevelsScriptableObject : ScriptableObject
    {
        public CompletedLevelsCacheModel CompletedLevelsCacheModel = new CompletedLevelsCacheModel();
    }
}
