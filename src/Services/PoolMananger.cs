/*
 * Keeps two stacks of inactive pooled objects, one of UiLevel and one of UiLevelText, and hands
 * them out again before creating new ones. Spawn pops until it finds an object Unity has not
 * destroyed and reactivates it; when the stack runs out, it instantiates the Resources prefab
 * through the DI container so the new object's injections are filled. Despawn detaches the object
 * from its parent and deactivates it before pushing it back.
 */
using System.Collections.Generic;
using UI.Levels;
using UnityEngine;
using Zenject;

namespace Services
{
    /// <summary>
    /// Reusable level entries and their letter labels for the level lists.
    /// </summary>
    public class PoolMananger
    {
        [Inject] private DiContainer _container;

        private readonly Stack<UiLevel> _levels = new Stack<UiLevel>();
        private readonly Stack<UiLevelText> _levelTexts = new Stack<UiLevelText>();

        public UiLevel SpawnLevel()
        {
            return Spawn(_levels, "Prefabs/UI/UiLevel");
        }

        public void DespawnLevel(UiLevel level)
        {
            Despawn(_levels, level);
        }

        public UiLevelText SpawnLevelText()
        {
            return Spawn(_levelTexts, "Prefabs/UI/UiLevelText");
        }

        public void DespawnLevelText(UiLevelText text)
        {
            Despawn(_levelTexts, text);
        }

        private T Spawn<T>(Stack<T> pool, string prefabPath) where T : Component
        {
            // Entries destroyed with the scene they were shown in are skipped.
            while (pool.Count > 0)
            {
                var item = pool.Pop();
                // Unity's overloaded != null is false for destroyed objects, so such entries are
                // popped and dropped here.
                if (item != null)
                {
                    item.gameObject.SetActive(true);
                    return item;
                }
            }

            return _container.InstantiatePrefabResourceForComponent<T>(prefabPath);
        }

        private void Despawn<T>(Stack<T> pool, T item) where T : Component
        {
            item.transform.SetParent(null);
            item.gameObject.SetActive(false);
            pool.Push(item);
        }
    }
}
