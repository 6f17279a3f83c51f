/*
 * Asset that stores the GameParameters and can be created from the Crosswords editor menu. It also
 * offers a price lookup by booster type.
 */
using UnityEngine;

namespace Zenject
{
    [CreateAssetMenu(fileName = "Params Data", menuName = "Crosswords/Params Data", order = 52)]
    public class GameParamsScriptableObject : ScriptableObject
    {
        public GameParameters GameParameters;

        /// <summary>
        /// Maps each booster type to its price field. Any type not listed falls through and returns
        /// 0.
        /// </summary>
        public int GetBoosterPrice(Enums.BoostersType type)
        {
            switch (type)
            {
                case Enums.BoostersType.Hint:
                    return GameParameters.HintBoosterPrice;
                case Enums.BoostersType.MegaHint:
                    return GameParameters.MegaHintBoosterPrice;
                case Enums.BoostersType.TargetHint:
                    return GameParameters.TargetBoosterPrice;
            }

            return 0;
        }
    }
}
