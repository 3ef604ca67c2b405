/*
 * Factory helpers that create objects under a parent at canvas positions and attach the components
 * the scenes need. Every helper goes through Node, which parents the object and sets its anchored
 * position and size. Composite helpers build on one another. Button adds an Image and a Button,
 * Button<T> adds a component beside them, and Square and Bar add their button components. Footer,
 * TimeBar, Grid and CrossPromo assemble labels, images and buttons into the shapes the scenes'
 * controllers expect.
 */
using EvraVia.Components.UI;
using TeltaVio.Components.UI;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    // The pieces that scenes repeat, laid out on a 750 x 1334 canvas whose centre is (0, 0).
    static class Widgets
    {
        public const float Width = 750f, Height = 1334f;

        public static GameObject Node(string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 100)
        {
            var go = new GameObject(name);
            // A null parent leaves the object at the root, as Canvas and the prefab factories use.
            go.transform.SetParent(parent);
            // Every helper relies on this cast to RectTransform; a transform of another type would
            // throw an InvalidCastException here.
            var rect = (RectTransform)go.transform;
            rect.anchoredPosition = new Vector2(x, y);
            rect.sizeDelta = new Vector2(w, h);
            return go;
        }

        public static RectTransform Rect(Component c) { return (RectTransform)c.transform; }
        public static RectTransform Rect(GameObject go) { return (RectTransform)go.transform; }

        /// <summary>
        /// The canvas is a root object the size of the whole screen.
        /// </summary>
        public static Canvas Canvas() { return Node("Canvas", null, 0, 0, Width, Height).AddComponent<Canvas>(); }

        // A full-screen image: what is drawn under it cannot be touched.
        public static CanvasGroup Backdrop(string name, Transform parent)
        {
            var go = Node(name, parent, 0, 0, Width, Height);
            // The Image is what covers the screen, and the returned CanvasGroup is what overlays
            // keep as their backgroundGroup.
            go.AddComponent<Image>();
            return go.AddComponent<CanvasGroup>();
        }

        public static TextMeshProUGUI Label(string name, Transform parent, float x = 0, float y = 0)
        {
            // Every label is 300 by 80, wherever it is placed.
            return Node(name, parent, x, y, 300, 80).AddComponent<TextMeshProUGUI>();
        }

        public static Image Image(string name, Transform parent, float x = 0, float y = 0)
        {
            return Node(name, parent, x, y).AddComponent<Image>();
        }

        // What the scene file wires to the button's click.
        public static Button Button(string name, Transform parent, float x, float y, UnityAction onClick = null)
        {
            // Every button is 200 by 100 with an Image as its graphic; without onClick it gets no
            // listener, and Session will not list it.
            var go = Node(name, parent, x, y, 200, 100);
            go.AddComponent<Image>();
            var button = go.AddComponent<Button>();
            if (onClick != null) button.onClick.AddPersistentListener(onClick);
            return button;
        }

        public static T Button<T>(string name, Transform parent, float x, float y) where T : Component
        {
            // T is added beside the Button on the same object, so GetComponent<Button>() on the
            // result finds the button.
            return Button(name, parent, x, y).gameObject.AddComponent<T>();
        }

        public static SquareButton Square(string name, Transform parent, float x, float y)
        {
            var square = Button<SquareButton>(name, parent, x, y);
            // buttonTransform points at the button's own RectTransform.
            square.buttonTransform = Rect(square);
            return square;
        }

        public static BarButton Bar(string name, Transform parent, float x, float y)
        {
            var square = Square(name, parent, x, y);
            // A bar is a square button resized to 300 by 80, with a BarButton that refers to that
            // SquareButton.
            Rect(square).sizeDelta = new Vector2(300, 80);
            var bar = square.gameObject.AddComponent<BarButton>();
            bar.button = square;
            return bar;
        }

        public static ScorePanel ScoreLabel(string name, Transform parent, float x = 0, float y = 0)
        {
            var label = Label(name, parent, x, y);
            // The ScorePanel sits on the label's own object and points back at it.
            var panel = label.gameObject.AddComponent<ScorePanel>();
            panel.label = label;
            return panel;
        }

        public static TitleHeader Header(string title, Transform parent, float y = 560)
        {
            var header = Node("Header", parent, 0, y, 500, 120).AddComponent<TitleHeader>();
            header.gameObject.AddComponent<CanvasGroup>();
            header.label = Label(title, header.transform);
            return header;
        }

        public static Footer Footer(Transform canvas, Footer.Location location, string labelName)
        {
            var go = Node("Footer", canvas, 0, -580, 500, 120);
            go.AddComponent<CanvasGroup>();
            var panel = go.AddComponent<ScorePanel>();
            var footer = go.AddComponent<Footer>();
            footer.location = location;
            // The ScorePanel and the Footer share one label, placed 40 units right of the footer's
            // centre.
            footer.variableLabel = panel.label = Label(labelName, go.transform, 40);
            // The optional icon sits 200 units left of centre.
            footer.optionalIcon = Image("FooterIcon", go.transform, -200);
            return footer;
        }

        public static TimeBar TimeBar(Transform parent, float x)
        {
            // The bar's own Image is its background, and the time text is a ScorePanel child named
            // Time.
            var bar = Node("TimeBar", parent, x, 0, 200, 100).AddComponent<TimeBar>();
            bar.background = bar.gameObject.AddComponent<Image>();
            bar.timeLabel = ScoreLabel("Time", bar.transform);
            return bar;
        }

        // Nine tiles, row by row from the top left, each with its hover area; tile 0 carries the arrow.
        public static GridView Grid(string name, Transform parent, float y)
        {
            var go = Node(name, parent, 0, y, 360, 360);
            // Session.Alpha reads this CanvasGroup when deciding whether the grid is drawn.
            go.AddComponent<CanvasGroup>();
            var grid = go.AddComponent<GridView>();
            // Tiles hang under a separate container, so turning gridTransform turns every tile
            // while the outer object stays put.
            grid.gridTransform = Rect(Node(name + "Tiles", go.transform, 0, 0, 360, 360));
            grid.tileViews = new TileView[9];
            for (int i = 0; i < 9; i++)
            {
                // Tiles are 110 wide on a 120 pitch: tile i is at column i % 3 and row i / 3, so
                // tile 0 sits at (-120, 120) and tile 8 at (120, -120).
                var tile = Node("Tile" + i, grid.gridTransform, (i % 3 - 1) * 120, (1 - i / 3) * 120, 110, 110);
                tile.AddComponent<ParticleSystem>();
                var view = tile.AddComponent<TileView>();
                view.backgroundImage = Image("TileBackground", tile.transform);
                view.highlightedImage = Image("TileHighlight", tile.transform);
                // Highlights start hidden, so a new grid draws all dark.
                view.highlightedImage.gameObject.SetActive(false);
                view.arrowImage = Image("TileArrow", tile.transform);
                // The hover area covers the whole tile and is the object that Session's touch
                // command hands to Engine.Touch.
                Node("HoverArea", tile.transform, 0, 0, 110, 110).AddComponent<HoverArea>();
                grid.tileViews[i] = view;
            }
            return grid;
        }

        public static CrossPromoView CrossPromo(Transform parent, float x, float y)
        {
            var button = Button("CrossPromo", parent, x, y);
            var view = button.gameObject.AddComponent<CrossPromoView>();
            // The cross-promo button's click goes to the view's own handler.
            button.onClick.AddPersistentListener(view.OnCTAButtonDidClick);
            view.videoViewer = Node("PromoVideo", button.transform).AddComponent<App.Components.UI.VideoViewer>();
            return view;
        }
    }
}
