/*
 * Builds each scene's object tree in code so that the host can open a scene by name. Register maps
 * seven names to builder methods. Each builder creates a canvas, the scene's controllers and
 * widgets, then assigns the controller fields and click listeners directly. Builders for scenes
 * with player grids store those grids in the static PatternGrid and PlayerGrid fields, which
 * Session reads to draw and touch them; every other builder clears both fields. Overlays, the
 * highlight box and mission cells are not placed in the scene: their factory methods are handed to
 * Engine.BuildPrefab, and the results go into the controllers' prefab fields.
 */
using App.Components.UI;
using App.Controllers.Scenes;
using EvraVia.Components.UI;
using EvraVia.Controllers;
using EvraVia.Controllers.Overlays;
using EvraVia.Controllers.Scenes;
using EvraVia.Models;
using TeltaVio.Components.UI;
using UnityEngine;
using UnityEngine.UI;
using static Host.Widgets;

namespace Host
{
    // What the game's scene files hold: each scene's objects, the project's components on them, and
    // their fields wired as the Unity editor wires them. No game logic lives here.
    public static class Scenes
    {
        // The grids of the open scene, for the screen.
        public static GridView PatternGrid, PlayerGrid;

        /// <summary>
        /// Program calls this before it checks the requested name with Engine.HasScene and opens a
        /// Session, so a scene can be opened only under one of these seven names.
        /// </summary>
        public static void Register()
        {
            Engine.RegisterScene("Start", Start);
            Engine.RegisterScene("Tutorial", Tutorial);
            Engine.RegisterScene("Home", Home);
            Engine.RegisterScene("Game", Game);
            Engine.RegisterScene("GameOver", GameOver);
            Engine.RegisterScene("Missions", Missions);
            Engine.RegisterScene("Test", Test);
        }

        /// <summary>
        /// Each call asks Resources for the asset at Bundles/Tints; Tutorial, Home and Game hand
        /// the result to the views that take a tintBundle.
        /// </summary>
        static TintBundle Tints() { return Resources.Load<TintBundle>("Bundles/Tints"); }

        static void Start()
        {
            // Clearing the statics keeps Session.Show from drawing, and the touch command from
            // reaching, the grids of a scene opened earlier.
            PatternGrid = PlayerGrid = null;
            // Start builds no canvas: only its controller and the scenery component are created,
            // each on its own root object.
            new GameObject("StartSceneController").AddComponent<StartSceneController>();
            new GameObject("BackgroundScenery").AddComponent<BackgroundScenery>();
        }

        static void Tutorial()
        {
            var canvas = Canvas();
            var scene = new GameObject("TutorialSceneController").AddComponent<TutorialSceneController>();
            var tutorial = new GameObject("TutorialController").AddComponent<TutorialController>();
            var header = Node("Header", canvas.transform, 0, 560, 500, 120);
            header.AddComponent<CanvasGroup>();
            // One TimeBar is assigned to both the scene's countdownLabel and the tutorial's
            // timeBar, so both controllers hold the same object, placed at the header's centre.
            scene.countdownLabel = tutorial.timeBar = TimeBar(header.transform, 0);
            // The pattern grid sits 250 units above the canvas centre and the player grid 200
            // below; storing them in the statics is what lets Session draw them.
            tutorial.patternGridView = PatternGrid = Grid("PatternGrid", canvas.transform, 250);
            // The scene controller and the tutorial share the player grid, and Session's touch
            // command reaches its tiles through Scenes.PlayerGrid.
            scene.gridView = tutorial.playerGridView = PlayerGrid = Grid("PlayerGrid", canvas.transform, -200);
            tutorial.pointsWinLabel = Label("PointsWin", canvas.transform, 200, 0);
            scene.footerView = tutorial.footerView = Footer(canvas.transform, global::Footer.Location.Tuto, "TutorialText");
            tutorial.nextButton = Square("Next", canvas.transform, 250, -450);
            // The label is a child of the button, so Session's Caption finds it with
            // GetComponentInChildren and the click command can match the button by its text.
            tutorial.nextButton.label = Label("NextLabel", tutorial.nextButton.transform);
            // Session lists a button only when its onClick has listeners, so this line is what
            // makes Next clickable.
            tutorial.nextButton.RawButtonAtScene().onClick.AddPersistentListener(tutorial.OnNextButtonDidClick);
            scene.homeButton = Bar("Home", canvas.transform, -300, 560);
            scene.homeButton.GetComponent<Button>().onClick.AddPersistentListener(scene.OnHomeButtonDidClick);
            // Tile 0 is the tile that Widgets.Grid gives an arrow image, so both arrow views point
            // at the top-left tile of their grid.
            tutorial.playerArrowView = PlayerGrid.tileViews[0].arrowImage;
            tutorial.patternArrowView = PatternGrid.tileViews[0].arrowImage;
            // The highlight box is built without a parent by the factory passed to BuildPrefab;
            // its animationSpeed is set on the returned component afterwards.
            tutorial.highlightBoxPrefab = Engine.BuildPrefab(() => Node("HighlightBox", null).AddComponent<HighlightBox>());
            tutorial.highlightBoxPrefab.animationSpeed = 1f;
            tutorial.tintBundle = Tints();
            scene.canvas = canvas;
            scene.headerView = header;
            scene.tutorialController = tutorial;
            scene.animationDuration = 0.3f;
        }

        static void Home()
        {
            PatternGrid = PlayerGrid = null;
            var canvas = Canvas();
            var scene = new GameObject("HomeSceneController").AddComponent<HomeSceneController>();
            scene.canvas = canvas;
            scene.animationDuration = 0.3f;
            // The Test scene builds its prefab from this same interstitial factory.
            scene.prefab = Engine.BuildPrefab(CrossPromoInterstitial);

            var logo = Node("Logo", canvas.transform, 0, 330, 400, 400);
            logo.AddComponent<CanvasGroup>();
            scene.logoGridView = logo.AddComponent<LogoGridView>();
            scene.logoGridView.tintBundle = Tints();
            scene.logoGridView.gridTransform = Rect(Node("LogoTiles", logo.transform, 0, 0, 400, 400));
            scene.logoGridView.tileViews = new LogoTileView[9];
            // Nine logo tiles are laid out three by three, 130 units apart: tile i is at column i
            // % 3 and row i / 3, so tile 4 sits at (0, 0) and tile 8 at (130, -130).
            for (int i = 0; i < 9; i++)
            {
                // Node is called without a size here, so each logo tile takes the 100 by 100
                // default.
                var tile = Node("LogoTile" + i, scene.logoGridView.gridTransform, (i % 3 - 1) * 130, (1 - i / 3) * 130).AddComponent<LogoTileView>();
                tile.backgroundImage = Image("LogoTileBackground", tile.transform);
                tile.highlightedImage = Image("LogoTileHighlight", tile.transform);
                scene.logoGridView.tileViews[i] = tile;
            }

            // The four menu buttons are children of this panel, so their positions are offsets
            // from its centre at (0, -200).
            scene.buttonsPanelRect = Rect(Node("Buttons", canvas.transform, 0, -200, 600, 500));
            var buttons = scene.buttonsPanelRect.transform;
            scene.startButton = Button<StartButton>("Play", buttons, 0, 130);
            scene.startButton.GetComponent<Button>().onClick.AddPersistentListener(scene.OnPlayButtonDidClick);
            scene.challengesButton = Button<StartButton>("Missions", buttons, 0, 0);
            scene.challengesButton.GetComponent<Button>().onClick.AddPersistentListener(scene.OnMissionsButtonDidClick);
            // Help is wired through Widgets.Button's onClick argument, and the button it returns
            // is not kept in any field.
            Button("Help", buttons, -150, -150, scene.OnHelpButtonDidClick);
            // This builder adds no listener to NoAds, and Session lists only buttons whose onClick
            // has listeners.
            var noAds = Button<NoAdsButton>("NoAds", buttons, 150, -150);
            noAds.titleRect = Rect(Node("NoAdsTitle", noAds.transform, 0, 20));
            noAds.priceText = Label("Price", noAds.transform, 0, -20);
            // priceRect is the RectTransform of the price label itself, not a separate node.
            noAds.priceRect = Rect(noAds.priceText);

            scene.crossPromoView = CrossPromo(canvas.transform, 250, 560);
            scene.footer = Footer(canvas.transform, global::Footer.Location.Home, "BestScore");
            scene.settingsPanel = SettingsBar(canvas.transform);
        }

        // Leaderboard, achievements, sound, vibrate and restore, in the order Home reads their indexes.
        static SettingsBarPanel SettingsBar(Transform canvas)
        {
            // Options stack downward from y 200 in steps of 90, so Restore at i = 4 lands at y
            // -160 inside the panel.
            var panel = Node("SettingsBar", canvas, -225, 200, 300, 500).AddComponent<SettingsBarPanel>();
            panel.settingsButton = Button("Settings", panel.transform, -100, 300);
            var names = new[] { "Leaderboard", "Achievements", "Sound", "Vibrate", "Restore" };
            panel.options = new SettingsOption[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                var option = Node(names[i] + "Option", panel.transform, 0, 200 - i * 90, 300, 80).AddComponent<SettingsOption>();
                option.barButton = Bar(names[i], option.transform, 0, 0);
                panel.options[i] = option;
            }
            // Index 3 is Vibrate in the names array, so the VibrateButton joins the BarButton on
            // that option's button object.
            var vibrate = panel.options[3].barButton.gameObject.AddComponent<VibrateButton>();
            vibrate.icon = Image("VibrateIcon", vibrate.transform);
            // The two sprites are new, empty Sprite objects told apart only by their names.
            vibrate.onSprite = new Sprite { name = "vibrate_on" };
            vibrate.offSprite = new Sprite { name = "vibrate_off" };
            vibrate.animationDuration = 0.3f;
            vibrate.automaticSync = true;
            panel.vibrateOption = panel.options[3];
            panel.restoreOption = panel.options[4];
            // All three platform lists share one empty array, so no option belongs to any of them.
            panel.androidOnlyOptions = panel.iOSOnlyOptions = panel.alwaysVisibleOptions = new SettingsOption[0];
            panel.animationDuration = 0.2f;
            panel.automaticDismiss = true;
            panel.delayBeforeAutomaticDismiss = 5f;
            return panel;
        }

        static void Game()
        {
            var canvas = Canvas();
            var scene = new GameObject("GameSceneController").AddComponent<GameSceneController>();
            var game = new GameObject("GameController").AddComponent<GameController>();
            scene.canvas = canvas;
            scene.gameController = game;
            scene.headerGame = Node("Header", canvas.transform, 0, 560, 500, 120);
            scene.headerGame.AddComponent<CanvasGroup>();
            scene.scoreLabel = ScoreLabel("Score", scene.headerGame.transform, -150);
            // In the header the countdown bar sits 50 units right of centre, between the score at
            // -150 and the pause button at 200.
            scene.countdownLabel = TimeBar(scene.headerGame.transform, 50);
            Button("Pause", scene.headerGame.transform, 200, 0, scene.OnPauseButtonDidClick);
            scene.footerGame = Footer(canvas.transform, global::Footer.Location.Game, "GameFooter");
            // The game-over header and footer take the same spots as the game header and footer,
            // at y 560 and -580.
            scene.headerGameOver = Node("GameOverHeader", canvas.transform, 0, 560, 500, 120);
            scene.footerGameOver = Node("GameOverFooter", canvas.transform, 0, -580, 500, 120);
            game.patternGridView = PatternGrid = Grid("PatternGrid", canvas.transform, 250);
            // The controller also gets the pattern grid's tile container directly; Session.Draw
            // reads the grid's turn from this same RectTransform.
            game.patternGridTransform = PatternGrid.gridTransform;
            scene.gridView = game.playerGridView = PlayerGrid = Grid("PlayerGrid", canvas.transform, -200);
            // The pre-game countdown label is centred where the player grid sits, at y -200.
            scene.countdownBeforeGame = Label("Countdown", canvas.transform, 0, -200);
            // The scene and game controllers share one points label, placed 200 units right of
            // centre.
            scene.pointsWinLabel = game.pointsWinLabel = Label("PointsWin", canvas.transform, 200, 0);
            game.tintBundle = Tints();
            // Both overlays are handed over as prefabs rather than placed in the scene.
            scene.pauseOverlayPrefab = Engine.BuildPrefab(PauseOverlay);
            scene.chanceOverlayPrefab = Engine.BuildPrefab(ChanceOverlay);
        }

        static void GameOver()
        {
            PatternGrid = PlayerGrid = null;
            var canvas = Canvas();
            var scene = new GameObject("GameOverSceneController").AddComponent<GameOverSceneController>();
            scene.canvas = canvas;
            scene.animationDuration = 0.3f;
            scene.titleHeader = Header("Title", canvas.transform);
            scene.centralPanel = Rect(Node("Central", canvas.transform, 0, 100, 600, 600));
            // The score panel and the Play button are positioned from the central panel's centre,
            // 120 units above and 120 below it.
            scene.scorePanel = ScoreLabel("Score", scene.centralPanel, 0, 120);
            var play = Button<GenericButton>("Play", scene.centralPanel, 0, -120);
            play.buttonTransform = Rect(play);
            play.RawButtonAtScene().onClick.AddPersistentListener(scene.OnPlayButtonDidClick);
            // Unlike the Tutorial's Home bar at y 560, this one sits at y 420; its icon image is a
            // child, and the controller is given both a home and a list sprite for it.
            scene.homeButton = Bar("Home", canvas.transform, -300, 420);
            scene.backButtonIcon = Image("HomeIcon", scene.homeButton.transform);
            scene.homeSprite = new Sprite { name = "home" };
            scene.listSprite = new Sprite { name = "list" };
            scene.highscoreFooter = Footer(canvas.transform, global::Footer.Location.GameOver, "BestScore");
            // The footer title is a child of the footer, 150 units left of its centre.
            scene.footerTitleLabel = Label("FooterTitle", scene.highscoreFooter.transform, -150);
            scene.crossPromoView = CrossPromo(canvas.transform, 250, -400);
        }

        static void Missions()
        {
            PatternGrid = PlayerGrid = null;
            var canvas = Canvas();
            var scene = new GameObject("MissionsSceneController").AddComponent<MissionsSceneController>();
            // This controller takes the canvas's RectTransform rather than the Canvas component.
            scene.canvasRect = Rect(canvas);
            scene.titleHeader = Header("Title", canvas.transform);
            scene.titleRect = Rect(scene.titleHeader);
            scene.ratioLabel = Label("Ratio", scene.titleHeader.transform, 180);
            var collection = Node("MissionCollection", canvas.transform, 0, 0, 700, 800).AddComponent<MissionCollectionView>();
            var content = Node("Content", collection.transform, 0, 0, 700, 800);
            // The ScrollRect is looked up on the collection object rather than added here; its
            // content is the inner Content node.
            collection.GetComponent<ScrollRect>().content = Rect(content.transform);
            collection.gridLayout = content.AddComponent<GridLayoutGroup>();
            // Cells come from the MissionCell factory, each 150 by 150, and are laid out by the
            // GridLayoutGroup on Content.
            collection.cellPrefab = Engine.BuildPrefab(MissionCell);
            scene.collectionView = collection;
            var back = Button<GenericButton>("Back", canvas.transform, -300, 560);
            back.buttonTransform = Rect(back);
            back.RawButtonAtScene().onClick.AddPersistentListener(scene.OnBackButtonDidClick);
        }

        static void Test()
        {
            PatternGrid = PlayerGrid = null;
            var canvas = Canvas();
            var scene = new GameObject("TestSceneController").AddComponent<TestSceneController>();
            scene.canvas = canvas;
            scene.prefab = Engine.BuildPrefab(CrossPromoInterstitial);
            // The Show button's listener is the scene's handler, and the scene builds nothing else
            // to click.
            Button("Show", canvas.transform, 0, 0, scene.OnShowButtonDidClick);
        }

        // Prefabs

        static PauseOverlayController PauseOverlay()
        {
            // Overlays are built without a parent and sized to the whole canvas.
            var overlay = Node("PauseOverlay", null, 0, 0, Width, Height).AddComponent<PauseOverlayController>();
            overlay.backgroundGroup = Backdrop("PauseBackground", overlay.transform);
            overlay.titleHeader = Header("PauseTitle", overlay.transform);
            overlay.exitButton = Bar("Exit", overlay.transform, -220, 0);
            overlay.playButton = Bar("Play", overlay.transform, -220, -100);
            overlay.autoHide = true;
            overlay.animationDuration = 0.3f;
            return overlay;
        }

        static ChanceOverlayController ChanceOverlay()
        {
            var overlay = Node("ChanceOverlay", null, 0, 0, Width, Height).AddComponent<ChanceOverlayController>();
            // The chance backdrop is made fully transparent: the scene stays visible under the
            // overlay while the backdrop still covers it.
            Backdrop("ChanceBackground", overlay.transform).GetComponent<Image>().color = new Color(0, 0, 0, 0);
            overlay.skipButton = Button("Skip", overlay.transform, 0, -250, overlay.OnSkipButtonDidClick);
            var chance = Button<ChanceButton>("Chance", overlay.transform, 0, 0);
            chance.GetComponent<Button>().onClick.AddPersistentListener(overlay.OnChanceButtonDidClick);
            chance.label = Label("ChanceLabel", chance.transform);
            // The energy bar and its filled renderer share one object, 40 units below the chance
            // button's centre.
            var bar = Node("ChanceBar", chance.transform, 0, -40, 200, 20);
            chance.progressBar = bar.AddComponent<EnergyBar>();
            chance.progressBarRenderer = bar.AddComponent<EnergyBarToolkit.FilledRendererUGUI>();
            overlay.chanceButton = chance;
            overlay.autoHide = true;
            overlay.animationDuration = 0.3f;
            return overlay;
        }

        static CrossPromoInterstitialOverlay CrossPromoInterstitial()
        {
            var overlay = Node("CrossPromoInterstitial", null, 0, 0, Width, Height).AddComponent<CrossPromoInterstitialOverlay>();
            overlay.backgroundGroup = Backdrop("PromoBackground", overlay.transform);
            var panel = Node("PromoPanel", overlay.transform, 0, 0, 600, 900);
            overlay.overlayGroup = panel.AddComponent<CanvasGroup>();
            overlay.overlayRect = Rect(panel.transform);
            overlay.videoViewer = Node("PromoVideo", panel.transform, 0, 100, 560, 560).AddComponent<VideoViewer>();
            // Close and play are wired to the overlay's own handlers but are not kept in fields.
            Button("PromoClose", panel.transform, 250, 400, overlay.OnCloseButtonDidClick);
            Button("PromoPlay", panel.transform, 0, -350, overlay.OnCTAButtonDidClick);
            overlay.autoHide = true;
            overlay.animationDuration = 0.3f;
            return overlay;
        }

        static MissionCell MissionCell()
        {
            // Borders are added before the background, and the index label last.
            var cell = Node("MissionCell", null, 0, 0, 150, 150).AddComponent<MissionCell>();
            cell.cellBordersImage = Image("CellBorders", cell.transform);
            cell.cellBackgroundImage = Image("CellBackground", cell.transform);
            cell.indexLabel = Label("MissionIndex", cell.transform);
            return cell;
        }

        // The button a component sits on, before the component has woken up.
        static Button RawButtonAtScene(this Component c) { return c.GetComponent<Button>(); }
    }
}
