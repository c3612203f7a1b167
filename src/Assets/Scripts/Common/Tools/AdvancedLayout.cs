/*
 * Builds Unity UI hierarchies from code through one lazily created component. Begin and End keep a
 * stack of containers: each Begin adds a horizontal, vertical or grid layout group to a container
 * and nests it under the current top, and End pops it. CreateButtonObject and CreateTextObject
 * attach new controls to the given parent or, when none is given, to the top of that stack, so a
 * Begin must come first. Callbacks from CreateActionOnUpdate run every frame in Update until
 * ClearContents empties that list and tears down a container's layout group and children.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;
using BRIRENEX.Common.Extensions;

namespace Assets.Scripts.Common.Tools
{
    /// <summary>
    /// Advanced UI layout.
    /// </summary>
    class AdvancedLayout : UnityEngine.MonoBehaviour
    {
        private List<GameObject> _parentObjects;
        private List<UnityAction> _actionsOnUpdate;
        private Sprite _defaultButtonSprite;

        private static AdvancedLayout _instance;
        /// <summary>
        /// Unity's null check is also true for a destroyed component, so after the holder object is
        /// destroyed the next access builds a new GameObject named AdvancedLayout with a fresh
        /// component.
        /// </summary>
        public static AdvancedLayout Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = CreateAdvancedLayout();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Update.
        /// </summary>
        protected void Update()
        {
            // An action must not add to or clear this list while it runs, since a List throws when
            // it changes during a foreach.
            if (_actionsOnUpdate != null)
            {
                foreach (UnityAction action in _actionsOnUpdate)
                {
                    action();
                }
            }
        }

        /// <summary>
        /// Begin layout.
        /// </summary>
        /// <param name="layoutType">Layout type.</param>
        /// <param name="parentObj">Parent object.</param>
        public void Begin(LayoutType layoutType, string label = "Layout", GameObject parentObj = null)
        {
            if (parentObj == null)
            {
                parentObj = new GameObject();
                parentObj.name = label;
            }
            AddLayoutComponent(parentObj, layoutType);

            if (_parentObjects == null)
            {
                _parentObjects = new List<GameObject>();
            }
            // Only the first container on an empty stack stays without a parent; later ones nest
            // under the current top, and passing false keeps their local position, rotation and
            // scale rather than their world ones.
            if (_parentObjects.Count > 0)
            {
                parentObj.transform.SetParent(CurrentParent.transform, false);
            }
            _parentObjects.Add(parentObj);
        }

        /// <summary>
        /// End layout.
        /// </summary>
        public void End(bool isFinal = false)
        {
            // A final End discards the whole stack rather than popping one level; the created
            // objects stay in the scene, and the next Begin starts a new root. End needs a stack
            // from an earlier Begin, and throws on a null one.
            if (isFinal == true)
            {
                _parentObjects = null;
            }
            else
            {
                _parentObjects.RemoveAt(_parentObjects.Count - 1);
            }
        }

        /// <summary>
        /// Create button.
        /// </summary>
        /// <returns>Button.</returns>
        /// <param name="parentObj">Parent object.</param>
        /// <param name="bestFit">If set to <c>true</c> best fit.</param>
        /// <param name="normalColor">Normal color.</param>
        /// <param name="highlightedColor">Highlighted color.</param>
        public Button CreateButtonObject(string labelText = "", UnityAction action = null, GameObject parentObj = null,
            bool bestFitLabel = true, Color normalColor = default(Color), Color highlightedColor = default(Color))
        {
            GameObject buttonObj = new GameObject();
            buttonObj.name = labelText;
            Image image = buttonObj.AddComponent<Image>();
            image.color = Color.grey;
            Button button = buttonObj.AddComponent<Button>();
            if (action != null)
            {
                button.onClick.AddListener(action);
            }

            // Grey is the default for the normal and highlighted states, with pressed white and
            // disabled black; the multiplier of 1 leaves these tints unscaled.
            ColorBlock cb = new ColorBlock
            {
                normalColor = Color.grey,
                highlightedColor = Color.grey,
                disabledColor = Color.black,
                pressedColor = Color.white,
                colorMultiplier = 1
            };

            // default(Color) is transparent black and marks "not given": passing Color.red for
            // normalColor replaces the grey normal tint while highlight stays grey.
            if (!normalColor.Equals(default(Color)))
            {
                cb.normalColor = normalColor;
            }
            if (!highlightedColor.Equals(default(Color)))
            {
                cb.highlightedColor = highlightedColor;
            }
            button.colors = cb;

            // The 50 by 50 minimum keeps the button from collapsing inside a parent layout group,
            // and the horizontal group on the button lays out its label child.
            LayoutElement layoutElement = buttonObj.AddComponent<LayoutElement>();
            layoutElement.minHeight = 50;
            layoutElement.minWidth = 50;
            buttonObj.AddComponent<HorizontalLayoutGroup>();
            CreateTextObject(labelText, buttonObj, bestFit: false);

            if (parentObj == null)
            {
                parentObj = CurrentParent;
            }
            // Falling back to CurrentParent throws when no Begin is active.
            buttonObj.transform.SetParent(parentObj.transform, false);

            //place it forward in z-axis
            Vector3 pos = buttonObj.transform.position;
            // The position is in world space and read after parenting, so the button ends 10 units
            // lower on world z than where parenting placed it.
            pos.z -= 10;
            buttonObj.transform.position = pos;

            return button;
        }

        /// <summary>
        /// Create text object.
        /// </summary>
        /// <returns>Text object.</returns>
        /// <param name="labelText">Label text.</param>
        public Text CreateTextObject(string labelText = "Text", GameObject parentObj = null, TextAnchor allignment = TextAnchor.MiddleCenter,
            GameObject scrollbar = null, int fontSize = 30, bool bestFit = true)
        {
            GameObject txtObj = new GameObject();
            txtObj.name = labelText;
            if (labelText.IsNullOrEmpty())
            {
                txtObj.name = "Text";
            }
            Text txt = txtObj.AddComponent<Text>();
            txt.text = labelText;
            txt.font = Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font;
            txt.alignment = allignment;
            txt.fontSize = fontSize;
            txt.resizeTextForBestFit = bestFit;

            // With raycasts not blocked, the text never catches pointer events, so a click on a
            // button label reaches the button's image beneath it.
            var canvasGroup = txtObj.AddComponent<CanvasGroup>();
            canvasGroup.blocksRaycasts = false;
            canvasGroup.interactable = false;

            if (parentObj == null)
            {
                parentObj = CurrentParent;
            }

            // Given a scrollbar prefab, the parent becomes a scroll view with the text as its
            // content; the size fitter grows the text to its preferred height so taller text can
            // scroll.
            if (scrollbar != null)
            {
                //scrollbar
                txtObj.AddComponent<ContentSizeFitter>().verticalFit = ContentSizeFitter.FitMode.PreferredSize;
                ScrollRect scroll = parentObj.AddComponent<ScrollRect>();
                scroll.content = txtObj.GetComponent<RectTransform>();
                GameObject scrollbarObj = GameObject.Instantiate(scrollbar);
                // ignoreLayout keeps the parent's layout group from placing the scrollbar copy
                // like another child.
                scrollbarObj.AddComponent<LayoutElement>().ignoreLayout = true;
                scrollbarObj.transform.SetParent(parentObj.transform, false);
                scroll.verticalScrollbar = scrollbarObj.GetComponent<Scrollbar>();
                // The image gives the Mask a shape, and hiding the mask graphic clips the text to
                // the parent's rect without drawing that image.
                parentObj.AddComponent<Image>();
                parentObj.AddComponent<Mask>().showMaskGraphic = false;
            }

            txtObj.transform.SetParent(parentObj.transform, false);
            return txt;
        }

        public void CreateActionOnUpdate(UnityAction action)
        {
            if (_actionsOnUpdate == null)
            {
                _actionsOnUpdate = new List<UnityAction>();
            }
            _actionsOnUpdate.Add(action);
        }

        public void ClearContents(GameObject container)
        {
            // DestroyImmediate removes each layout group at once, so the container holds none when
            // this method returns.
            HorizontalLayoutGroup hLayoutGroup = container.GetComponent<HorizontalLayoutGroup>();
            if (hLayoutGroup != null)
            {
                DestroyImmediate(hLayoutGroup);
            }

            VerticalLayoutGroup vLayoutGroup = container.GetComponent<VerticalLayoutGroup>();
            if (vLayoutGroup != null)
            {
                DestroyImmediate(vLayoutGroup);
            }

            GridLayoutGroup gridLayoutGroup = container.GetComponent<GridLayoutGroup>();
            if (gridLayoutGroup != null)
            {
                DestroyImmediate(gridLayoutGroup);
            }

           
            // This clears every registered update action, not just ones tied to this container.
            if (_actionsOnUpdate != null)
            {
                _actionsOnUpdate.Clear();
            }

            // Destroy is deferred to the end of the frame, so the foreach walks the transform
            // without it changing, and the children still count until then.
            if (container.transform.childCount > 0)
            {
                foreach (Transform child in container.transform)
                {
                    Destroy(child.gameObject);
                }
            }
        }

        /// <summary>
        /// Top of the stack; throws when the stack is null or empty.
        /// </summary>
        private GameObject CurrentParent { get { return _parentObjects[_parentObjects.Count - 1]; } }

        private static AdvancedLayout CreateAdvancedLayout()
        {
            GameObject go = new GameObject("AdvancedLayout");
            return go.AddComponent<AdvancedLayout>();
        }

        private void AddLayoutComponent(GameObject go, LayoutType layoutType, float spacing = 5, int padding = 10)
        {
            // Every type gets spacing 5 and padding 10 on each side; None adds no group, leaving
            // the container without layout.
            switch (layoutType)
            {
                case LayoutType.Horizontal:
                    HorizontalLayoutGroup hLayout = go.AddComponent<HorizontalLayoutGroup>();
                    hLayout.spacing = spacing;
                    hLayout.padding.left = padding;
                    hLayout.padding.right = padding;
                    hLayout.padding.top = padding;
                    hLayout.padding.bottom = padding;
                    
                    break;
                case LayoutType.Vertical:
                    VerticalLayoutGroup vLayout = go.AddComponent<VerticalLayoutGroup>();
                    vLayout.spacing = spacing;
                    vLayout.padding.left = padding;
                    vLayout.padding.right = padding;
                    vLayout.padding.top = padding;
                    vLayout.padding.bottom = padding;
                    
                    break;
                case LayoutType.Grid:
                    GridLayoutGroup gLayout = go.AddComponent<GridLayoutGroup>();
                    // Grid cells are fixed at 220 by 100, with the same spacing on both axes.
                    gLayout.cellSize = new Vector2(220, 100);
                    gLayout.spacing = new Vector2(spacing, spacing);
                    gLayout.padding.left = padding;
                    gLayout.padding.right = padding;
                    gLayout.padding.top = padding;
                    gLayout.padding.bottom = padding;
                    break;
                default:
                    break;
            }
        }

        public enum LayoutType
        {
            None = 0,
            Horizontal = 1,
            Vertical = 2,
            Grid = 3
        }
    }
}
