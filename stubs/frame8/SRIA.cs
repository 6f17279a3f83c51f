// Stand-in for frame8's Optimized ScrollView Adapter (SRIA): the adapter base, its params and the
// item views holder. No virtualization: ResetItems(count) gives EVERY item a views holder (new ones
// are made by CreateViewsHolder, which instantiates the params' item prefab), parents its root under
// the params' content (the adapter's own transform when unset) and calls UpdateViewsHolder. Holders
// already shown are first passed to OnBeforeRecycleOrDisableViewsHolder and reused in order; holders
// left over are destroyed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter
{
    [Serializable]
    public class BaseParams
    {
        public RectTransform content;
    }

    public abstract class BaseItemViewsHolder
    {
        public RectTransform root;

        public int ItemIndex { get; set; }

        public virtual void Init(RectTransform rootPrefab, int itemIndex)
        {
            root = UnityEngine.Object.Instantiate(rootPrefab);
            root.gameObject.SetActive(true);
            ItemIndex = itemIndex;
            CollectViews();
        }

        public virtual void CollectViews()
        {
        }
    }

    public abstract class SRIA<TParams, TItemViewsHolder> : MonoBehaviour
        where TParams : BaseParams
        where TItemViewsHolder : BaseItemViewsHolder
    {
        // A serialized plain class is never null in Unity; the stand-in creates it the same way.
        [SerializeField] protected TParams _Params = Activator.CreateInstance<TParams>();

        private readonly List<TItemViewsHolder> m_holders = new List<TItemViewsHolder>();

        protected virtual void Start()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        public virtual void ResetItems(int itemsCount)
        {
            for (int i = 0; i < m_holders.Count; i++)
            {
                OnBeforeRecycleOrDisableViewsHolder(m_holders[i], i < itemsCount ? i : -1);
            }

            while (m_holders.Count > itemsCount)
            {
                TItemViewsHolder extra = m_holders[m_holders.Count - 1];
                m_holders.RemoveAt(m_holders.Count - 1);
                extra.root.SetParent(null);
                Destroy(extra.root.gameObject);
            }

            Transform content = _Params.content != null ? _Params.content : transform;
            for (int i = 0; i < itemsCount; i++)
            {
                TItemViewsHolder holder;
                if (i < m_holders.Count)
                {
                    holder = m_holders[i];
                    holder.ItemIndex = i;
                }
                else
                {
                    holder = CreateViewsHolder(i);
                    holder.root.SetParent(content, false);
                    m_holders.Add(holder);
                }

                UpdateViewsHolder(holder);
            }
        }

        protected abstract TItemViewsHolder CreateViewsHolder(int itemIndex);

        protected abstract void UpdateViewsHolder(TItemViewsHolder newOrRecycled);

        protected virtual void OnBeforeRecycleOrDisableViewsHolder(TItemViewsHolder inRecycleBinOrVisible, int newItemIndex)
        {
        }
    }
}

namespace frame8.ScrollRectItemsAdapter.Util
{
    using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;

    [Serializable]
    public class BaseParamsWithPrefab : BaseParams
    {
        public RectTransform itemPrefab;
    }

    [Serializable]
    public class BaseParamsWithPrefabAndData<TData> : BaseParamsWithPrefab
    {
        public List<TData> Data { get; set; } = new List<TData>();
    }
}

// Namespaces the adapters import; nothing of theirs is used. A namespace of a referenced assembly
// only exists through a type in it, hence the markers.
namespace frame8.Logic.Misc.Visual.UI.MonoBehaviours
{
    internal static class NamespaceMarker
    {
    }
}

namespace frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter.Common
{
    internal static class NamespaceMarker
    {
    }
}

namespace frame8.Logic.Misc.Visual.UI.MyListView
{
    internal static class NamespaceMarker
    {
    }
}
