// Stand-in for UnityEngine.UI.LoopScrollRect (the loop scroll rect package's base of src's
// LoopHorizontalScrollRect / LoopVerticalScrollRect). Cells are clones of `itemPrefab` (stand-in
// field; the package takes them from a prefab pool) placed under `content`; each new cell gets its
// index by SendMessage("ScrollCellIndex", index), as the package's default data source does (src's
// LoopScrollSendIndexSource, which a stub cannot name). RefillCells builds every cell
// of a finite list at once; an endless list (totalCount < 0) gets cells until they cover the view.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LoopScrollRect : UIBehaviour
    {
        public GameObject itemPrefab;
        public int totalCount;
        public RectTransform content;

        protected float threshold = 0;
        protected int directionSign = 0;
        protected GridLayoutGroup m_GridLayout = null;

        protected int itemTypeStart = 0;
        protected int itemTypeEnd = 0;

        protected float contentSpacing
        {
            get
            {
                if (content == null)
                {
                    return 0f;
                }

                m_GridLayout = content.GetComponent<GridLayoutGroup>();
                if (m_GridLayout != null)
                {
                    return Mathf.Abs(GetDimension(m_GridLayout.spacing));
                }

                HorizontalOrVerticalLayoutGroup layout = content.GetComponent<HorizontalOrVerticalLayoutGroup>();
                return layout != null ? layout.spacing : 0f;
            }
        }

        protected abstract float GetSize(RectTransform item);

        protected abstract float GetDimension(Vector2 vector);

        protected abstract Vector2 GetVector(float value);

        protected abstract bool UpdateItems(Bounds viewBounds, Bounds contentBounds);

        public void RefillCells(int offset = 0)
        {
            for (int i = content.childCount - 1; i >= 0; i--)
            {
                Transform old = content.GetChild(i);
                old.SetParent(null);
                // Cells are destroyed here, while the package returns them to its prefab pool.
                Destroy(old.gameObject);
            }

            itemTypeStart = offset;
            itemTypeEnd = offset;

            if (totalCount >= 0)
            {
                while (itemTypeEnd < totalCount)
                {
                    NewItemAtEnd();
                }
                return;
            }

            float viewSize = Mathf.Abs(GetDimension(((RectTransform)transform).rect.size));
            float filled = 0f;
            float size;
            do
            {
                size = NewItemAtEnd();
                filled += size;
            }
            while (size > 0 && filled < viewSize);
        }

        protected float NewItemAtStart()
        {
            if (totalCount >= 0 && itemTypeStart <= 0)
            {
                return 0;
            }

            itemTypeStart--;
            RectTransform item = CreateItem(itemTypeStart);
            item.SetAsFirstSibling();
            return GetSize(item);
        }

        protected float NewItemAtEnd()
        {
            if (totalCount >= 0 && itemTypeEnd >= totalCount)
            {
                return 0;
            }

            RectTransform item = CreateItem(itemTypeEnd);
            itemTypeEnd++;
            return GetSize(item);
        }

        protected float DeleteItemAtStart()
        {
            if (content.childCount == 0)
            {
                return 0;
            }

            RectTransform item = (RectTransform)content.GetChild(0);
            float size = GetSize(item);
            item.SetParent(null);
            Destroy(item.gameObject);
            itemTypeStart++;
            return size;
        }

        protected float DeleteItemAtEnd()
        {
            if (content.childCount == 0)
            {
                return 0;
            }

            RectTransform item = (RectTransform)content.GetChild(content.childCount - 1);
            float size = GetSize(item);
            item.SetParent(null);
            Destroy(item.gameObject);
            itemTypeEnd--;
            return size;
        }

        private RectTransform CreateItem(int index)
        {
            GameObject cell = Instantiate(itemPrefab);
            RectTransform item = (RectTransform)cell.transform;
            item.SetParent(content, false);
            cell.SetActive(true);
            item.SendMessage("ScrollCellIndex", index);
            return item;
        }
    }
}
