// Stand-in for Unity's UI layout components: they hold the settings the game gives them
// (padding, spacing, cell size, fit). Nothing is drawn, so no layout pass moves the children.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class RectOffset
    {
        public int left { get; set; }

        public int right { get; set; }

        public int top { get; set; }

        public int bottom { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        public CanvasGroup()
        {
            alpha = 1;
            interactable = true;
            blocksRaycasts = true;
        }

        public float alpha { get; set; }

        public bool interactable { get; set; }

        public bool blocksRaycasts { get; set; }
    }

    public class CanvasRenderer : Component
    {
    }

    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }
}

namespace UnityEngine.UI
{
    public class LayoutElement : UIBehaviour
    {
        public bool ignoreLayout { get; set; }

        /// <summary>
        /// Both start at 0 in this stub, while Unity's LayoutElement starts them at -1, its value
        /// for not set.
        /// </summary>
        public float minWidth { get; set; }

        public float minHeight { get; set; }
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        private RectOffset _padding = new RectOffset();

        public RectOffset padding
        {
            get { return _padding; }
            set { _padding = value; }
        }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class GridLayoutGroup : LayoutGroup
    {
        /// <summary>
        /// Starts at (0, 0) here; Unity's GridLayoutGroup starts its cell size at (100, 100).
        /// </summary>
        public Vector2 cellSize { get; set; }

        public Vector2 spacing { get; set; }
    }

    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode
        {
            Unconstrained,
            MinSize,
            PreferredSize
        }

        public FitMode horizontalFit { get; set; }

        public FitMode verticalFit { get; set; }
    }
}
