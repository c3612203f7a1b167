// Stand-in for UI Extensions' UILineTextureRenderer: a UI graphic that draws a line through its points. It keeps the
// points it is given (and, as a graphic, its colour); it draws nothing.
using UnityEngine;
using UnityEngine.UI;

namespace UI.Extensions
{
    public class UILineTextureRenderer : MaskableGraphic
    {
        [SerializeField]
        private Vector2[] m_points;

        public Vector2[] Points
        {
            get { return m_points; }
            set
            {
                m_points = value;
                SetVerticesDirty();
            }
        }
    }
}
