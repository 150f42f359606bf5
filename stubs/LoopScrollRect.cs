// Replacement for the LoopScrollRect library's base class (the base of the game's
// LoopVerticalScrollRect): a list of totalCount items of which only the cells that the view holds
// exist. The subclass's UpdateItems decides, from the view's and the content's bounds, which
// cells to add or remove; each new cell is told its index by the ScrollCellIndex message.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
    public abstract class LoopScrollRect : MonoBehaviour
    {
        /// <summary>Copied for each cell shown.</summary>
        public GameObject cellPrefab;
        public RectTransform content;
        public int totalCount;
        [SerializeField] protected float contentSpacing;
        protected int directionSign = 1;
        protected float threshold;

        readonly List<RectTransform> cells = new List<RectTransform>();
        int itemTypeStart, itemTypeEnd;
        /// <summary>How far the content's start lies beyond the view's start.</summary>
        float contentOffset;

        protected virtual void Awake() { }
        protected abstract float GetSize(RectTransform item);
        protected abstract float GetDimension(Vector2 vector);
        protected abstract Vector2 GetVector(float value);
        protected abstract bool UpdateItems(Bounds viewBounds, Bounds contentBounds);

        Vector2 ViewSize => ((RectTransform)transform).sizeDelta;

        Bounds ViewBounds => new Bounds(Vector3.zero, ViewSize);

        Bounds ContentBounds
        {
            get
            {
                float length = cells.Sum(GetSize), start = GetDimension(ViewSize) / 2 + contentOffset;
                return new Bounds(GetVector(-directionSign * (start - length / 2)), ViewSize - GetVector(GetDimension(ViewSize)) + GetVector(length));
            }
        }

        public void ClearCells()
        {
            while (cells.Count > 0) Remove(0);
            itemTypeStart = itemTypeEnd = 0;
            contentOffset = 0;
        }

        /// <summary>Shows the items from the first one on, as many as the view holds.</summary>
        public void RefillCells()
        {
            ClearCells();
            for (int i = 0; i <= totalCount * 2 && UpdateItems(ViewBounds, ContentBounds); i++) { }
            float at = -contentOffset;
            foreach (var cell in cells)
            {
                float size = GetSize(cell);
                cell.anchoredPosition = GetVector(directionSign * (at + size / 2 - GetDimension(ViewSize) / 2));
                at += size;
            }
        }

        RectTransform NewCell(int index, int at)
        {
            var cell = (RectTransform)Instantiate(cellPrefab, content, false).transform;
            cell.gameObject.SetActive(true);
            cells.Insert(at, cell);
            cell.SendMessage("ScrollCellIndex", index);
            return cell;
        }

        protected float NewItemAtStart()
        {
            if (itemTypeStart <= 0) return 0;
            float size = GetSize(NewCell(--itemTypeStart, 0));
            contentOffset += size;
            return size;
        }

        protected float NewItemAtEnd()
        {
            if (itemTypeEnd >= totalCount) return 0;
            return GetSize(NewCell(itemTypeEnd++, cells.Count));
        }

        protected float DeleteItemAtStart()
        {
            if (cells.Count == 0) return 0;
            float size = Remove(0);
            itemTypeStart++;
            contentOffset -= size;
            return size;
        }

        protected float DeleteItemAtEnd()
        {
            if (cells.Count == 0) return 0;
            itemTypeEnd--;
            return Remove(cells.Count - 1);
        }

        float Remove(int at)
        {
            var cell = cells[at];
            cells.RemoveAt(at);
            cell.gameObject.SetActive(false);
            Destroy(cell.gameObject);
            return GetSize(cell);
        }
    }
}
