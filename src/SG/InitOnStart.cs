/*
 * Sets the sibling LoopScrollRect's item count from the inspector value when the game starts, then
 * fills its cells from index 0.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SG
{
    // make object init with totalCount when start game
    [RequireComponent(typeof(LoopScrollRect))]
    [DisallowMultipleComponent]
    public class InitOnStart : MonoBehaviour
    {
        public int totalCount = -1;

        private void Start()
        {
            var loopScroll = GetComponent<LoopScrollRect>();
            loopScroll.totalCount = totalCount;
            // Refilling from index 0 builds the visible cells only after the count above is set.
            loopScroll.RefillCells(0);
        }
    }
}
