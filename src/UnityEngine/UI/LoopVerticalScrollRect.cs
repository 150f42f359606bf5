/*
 * Vertical form of LoopScrollRect. It measures each item by its preferred height plus spacing and,
 * as the view scrolls, adds or removes one item at each end of the content to keep the visible
 * area filled.
 */
using UnityEngine;

namespace UnityEngine.UI
{
    public class LoopVerticalScrollRect : LoopScrollRect
    {
        public LoopVerticalScrollRect()
        {
        
        }

        protected override float GetSize(RectTransform item)
        {
            return LayoutUtility.GetPreferredHeight(item) + contentSpacing;
        }

        protected override float GetDimension(Vector2 vector)
        {
            return vector.y;
        }

        protected override Vector2 GetVector(float value)
        {
            return new Vector2(0, value);
        }

        protected override void Awake()
        {
            base.Awake();

            directionSign = -1;

            // Only a GridLayoutGroup with a fixed column count is supported. Any other constraint
            // is logged as an error, but Awake still completes.
            GridLayoutGroup layout = content.GetComponent<GridLayoutGroup>();
            if (layout != null && layout.constraint != GridLayoutGroup.Constraint.FixedColumnCount)
            {
                LogSystem.LogError("[LoopVerticalScrollRect] unsupported GridLayoutGroup constraint");
            }
        }

        /// <summary>
        /// Each edge is checked on its own. If the content ends within 1 unit of the view edge, an
        /// item is added there; if it reaches past the edge by more than threshold, one is removed.
        /// threshold grows to 1.1 times the largest added item, so a removal leaves slack. For
        /// example, a 100-high item sets threshold to 110. A removal then needs over 110 hidden
        /// units and leaves over 10, which stays above the 1-unit add trigger. Returns true if any
        /// item changed.
        /// </summary>
        protected override bool UpdateItems(Bounds viewBounds, Bounds contentBounds)
        {
            bool changed = false;
            if (viewBounds.min.y < contentBounds.min.y + 1)
            {
                float size = NewItemAtEnd();
                if (size > 0)
                {
                    if (threshold < size)
                    {
                        threshold = size * 1.1f;
                    }
                    changed = true;
                }
            }
            else if (viewBounds.min.y > contentBounds.min.y + threshold)
            {
                float size = DeleteItemAtEnd();
                if (size > 0)
                {
                    changed = true;
                }
            }

            if (viewBounds.max.y > contentBounds.max.y - 1)
            {
                float size = NewItemAtStart();
                if (size > 0)
                {
                    if (threshold < size)
                    {
                        threshold = size * 1.1f;
                    }
                    changed = true;
                }
            }
            else if (viewBounds.max.y < contentBounds.max.y - threshold)
            {
                float size = DeleteItemAtStart();
                if (size > 0)
                {
                    changed = true;
                }
            }
            return changed;
        }
    }
}
