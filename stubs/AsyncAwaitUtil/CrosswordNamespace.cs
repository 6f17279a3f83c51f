// Stand-in for the async-await plug-in under the second namespace the scripts import
// (Crossword.Plugins.AsyncAwaitUtil.Source); it hands over to the one implementation.
using UnityEngine;

namespace Crossword.Plugins.AsyncAwaitUtil.Source
{
    public static class IEnumeratorAwaitExtensions
    {
        public static global::Plugins.AsyncAwaitUtil.Source.SimpleCoroutineAwaiter GetAwaiter(this WaitUntil instruction)
        {
            return global::Plugins.AsyncAwaitUtil.Source.IEnumeratorAwaitExtensions.GetAwaiter(instruction);
        }
    }
}
