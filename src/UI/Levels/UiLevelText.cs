/*
 * Text subclass for level letters, with its own Zenject memory pool.
 */
using Zenject;
using UnityEngine.UI;

namespace UI.Levels
{
    public class UiLevelText : Text
    {
        public class Pool : MonoMemoryPool<UiLevelText>
        {
        }
    }
}
