/*
 * Builds the game's whole UI tree in code and returns the Terminal that drives it. Build makes the
 * root objects and the canvas, puts every controller script on one node and every view script on
 * another, and links their fields to each other. It then hands each screen region to a builder,
 * which fills view fields with panels, labels, buttons and detached templates marked through
 * SceneHost. Node is the one primitive that places a RectTransform by size and local offset, and
 * Label and the Prefab overloads build on it. Sibling order matters throughout: later children
 * draw over earlier ones, and Terminal reads several objects by child index.
 */
using System.Collections.Generic;
using MINELIX.LanguageArts.Scripts;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace MINELIX.LanguageArts.Example
{
    /// <summary>
    /// The game's scene, built in code as Unity would load it: the objects, their scripts and
    /// public fields, the prefabs, and the UI events that the inspector wires.
    /// </summary>
    public static class GameScene
    {
        /// <summary>
        /// Every Label starts in this color, and Terminal.ColorTag prints no tag for black, so only
        /// recolored texts show a color when the screen is printed.
        /// </summary>
        private static readonly Color Black = Color.black;

        /// <summary>
        /// The builder calls run in a set order: BuildTextArea must come before the terminal is
        /// wired, because it is what sets game.textInput.
        /// </summary>
        public static Terminal Build()
        {
            // The event system comes first, so the player's input is taken before other updates.
            Terminal terminal = GameScene.Node("EventSystem", null).AddComponent<Terminal>();
            GameScene.Node("Main Camera", null).AddComponent<Camera>();
            // The canvas is 1024 by 768, with its position offset by half of each, 512 and 384.
            // Its children's offsets below are measured from its centre, so from a child's point
            // of view it spans -512 to 512 across and -384 to 384 up.
            GameObject canvasObject = GameScene.Node("Canvas", null, 1024, 768, 512, 384);
            canvasObject.AddComponent<Canvas>();
            Transform canvas = canvasObject.transform;

            // All six controller scripts share this one node, and all six view scripts share the
            // next, so a GetComponent call on either node finds its siblings.
            GameObject controllers = GameScene.Node("Game Controller", canvas);
            var game = controllers.AddComponent<GameControllerScript>();
            var grid = controllers.AddComponent<GridControllerScript>();
            var levelSelect = controllers.AddComponent<LevelSelectControllerScript>();
            var menu = controllers.AddComponent<MenuControllerScript>();
            var rules = controllers.AddComponent<RulesControllerScript>();
            var text = controllers.AddComponent<TextControllerScript>();
            GameObject views = GameScene.Node("Game View", canvas);
            var gameView = views.AddComponent<GameViewScript>();
            var gridView = views.AddComponent<GridViewScript>();
            var levelSelectView = views.AddComponent<LevelSelectViewScript>();
            var menuView = views.AddComponent<MenuViewScript>();
            var rulesView = views.AddComponent<RulesViewScript>();
            var textView = views.AddComponent<TextViewScript>();

            // These are the cross-references the scripts read at run time, and any left unset
            // stays null. The game's text input is linked later, in BuildTextArea.
            game.gridController = grid;
            game.levelSelectController = levelSelect;
            game.menuController = menu;
            game.rulesController = rules;
            game.textController = text;
            game.gameView = gameView;
            grid.rulesController = rules;
            grid.gridView = gridView;
            levelSelect.gameController = game;
            levelSelect.levelSelectView = levelSelectView;
            menu.gameController = game;
            menu.menuView = menuView;
            rules.rulesView = rulesView;
            text.gameController = game;
            text.textView = textView;
            levelSelectView.gameController = game;
            menuView.gameController = game;

            // The window is 600 high and raised by 60. The body is 24 shorter and lowered by 12
            // inside it, so its bottom meets the window's bottom (-12 - 288 = -300) and it leaves
            // a 24-high strip clear at the window's top (300 - 276 = 24).
            GameObject mainWindow = GameScene.Node("Main Window", canvas, 1000, 600, 0, 60);
            mainWindow.AddComponent<Image>();
            GameObject body = GameScene.Node("Main Window Body", mainWindow.transform, 1000, 576, 0, -12);
            gameView.mainWindowPanel = mainWindow;
            gameView.mainWindowBodyPanel = body;

            // Both builders add 1000 by 576 panels that fill the body. The level display hides
            // itself, while the level select panel stays active.
            GameScene.BuildLevelSelect(body.transform, gameView, levelSelectView);
            GameScene.BuildLevelDisplay(body.transform, gameView, gridView, rulesView);

            // The splash screen is added after those panels, so it covers them. Clicking anywhere
            // on it runs the same handler as the dialog's Next button.
            gameView.splashScreenPanel = GameScene.Node("Splash Screen", body.transform, 1000, 576);
            gameView.splashScreenPanel.AddComponent<Image>();
            gameView.splashScreenPanel.AddComponent<Button>().onClick.AddListener(text.AdvanceDialogButtonClick);
            GameScene.Label("Title", gameView.splashScreenPanel.transform, "Language Arts\nClick to begin");
            // The windows are built after the splash screen, so they are later children of the
            // body and draw over it once shown.
            GameScene.BuildWindows(body, menuView);

            GameScene.BuildTextArea(canvas, game, text, textView);
            GameScene.BuildMenuBar(canvas, menuView);

            // The bubble is created last on the canvas, so it draws over the menu bar and its
            // drop-downs. It starts hidden, with empty text.
            gameView.helpSpeechBubblePanel = GameScene.Node("Help Speech Bubble", canvas, 300, 60);
            gameView.helpSpeechBubblePanel.AddComponent<Image>();
            GameScene.Label("Help Text", gameView.helpSpeechBubblePanel.transform, string.Empty);
            gameView.helpSpeechBubblePanel.SetActive(false);

            // The terminal types into this field, reads dialog through the text view and prints
            // the grid through the grid view.
            terminal.inputField = game.textInput;
            terminal.textView = textView;
            terminal.gridView = gridView;
            return terminal;
        }

        /// <summary>
        /// Fills the level-select panel with an available-levels area split into two columns, a
        /// hidden note, three hidden Text templates for level rows, and a hidden solutions table.
        /// </summary>
        private static void BuildLevelSelect(Transform body, GameViewScript gameView, LevelSelectViewScript view)
        {
            gameView.levelSelectPanel = GameScene.Node("Level Select Panel", body, 1000, 576);
            Transform panel = gameView.levelSelectPanel.transform;
            // The area is 600 wide, so columns 300 wide at -150 and 150 cover its left half (-300
            // to 0) and its right half (0 to 300).
            view.availableLevelsPanel = GameScene.Node("Available Levels", panel, 600, 500, -200, 20);
            GameScene.Node("Values Column", view.availableLevelsPanel.transform, 300, 500, -150, 0);
            GameScene.Node("Stories Column", view.availableLevelsPanel.transform, 300, 500, 150, 0);
            view.optionalLevelText = GameScene.Label("Optional Level Note", panel, "* Optional assignment");
            view.optionalLevelText.gameObject.SetActive(false);
            // These templates get no parent, so they sit outside the canvas as root objects.
            view.levelSelectHeaderPrefab = GameScene.Label("Level Group", null, string.Empty);
            view.levelSelectPrefab = GameScene.Label("Level", null, string.Empty);
            view.levelSelectUnavailablePrefab = GameScene.Label("Locked Level", null, string.Empty);
            view.levelSelectUnavailablePrefab.color = Color.gray;
            // The header template is the only one without a LevelSelectionTextScript. Each
            // template is deactivated before it is marked, so it neither shows nor can be matched
            // by Terminal.Find, which looks only at active objects.
            foreach (Text prefab in new[] { view.levelSelectHeaderPrefab, view.levelSelectPrefab, view.levelSelectUnavailablePrefab })
            {
                if (prefab != view.levelSelectHeaderPrefab)
                {
                    prefab.gameObject.AddComponent<LevelSelectionTextScript>();
                }
                prefab.gameObject.SetActive(false);
                GameScene.Prefab(prefab.gameObject);
            }

            view.solutionsPanel = GameScene.Node("Solutions Panel", panel, 360, 200, 300, -150);
            Transform solutions = view.solutionsPanel.transform;
            GameScene.Label("Solutions Heading", solutions, "Solution: Rules Cycles Steps");
            view.solutionButtons = new List<Button>();
            view.ruleCountTexts = new List<Text>();
            view.cycleCountTexts = new List<Text>();
            view.stepCountTexts = new List<Text>();
            // Three solution rows sit 40 apart: slot i is at y = 40 - 40i, giving 40, 0 and -40.
            // Each list gets exactly one entry per pass, so index i in the button, rule, cycle and
            // step lists refers to the same slot, and the button's solutionIndex carries that same
            // i.
            for (int i = 0; i < 3; i++)
            {
                GameObject button = GameScene.Node("Solution " + (i + 1), solutions, 80, 30, -120, 40 - 40 * i);
                button.AddComponent<Image>();
                view.solutionButtons.Add(button.AddComponent<Button>());
                button.AddComponent<SolutionButtonScript>().solutionIndex = i;
                GameScene.Label("Label", button.transform, "Create");
                view.ruleCountTexts.Add(GameScene.Label("Rules " + (i + 1), solutions, "--"));
                view.cycleCountTexts.Add(GameScene.Label("Cycles " + (i + 1), solutions, "--"));
                view.stepCountTexts.Add(GameScene.Label("Steps " + (i + 1), solutions, "--"));
            }
            GameScene.Label("Best Heading", solutions, "Best:");
            view.bestRulesText = GameScene.Label("Best Rules", solutions, "--");
            view.bestCyclesText = GameScene.Label("Best Cycles", solutions, "--");
            view.bestStepsText = GameScene.Label("Best Steps", solutions, "--");
            view.solutionsPanel.SetActive(false);
        }

        /// <summary>
        /// Fills the level display with the grid panel and its drawing layers, the player and
        /// navigation buttons, the templates the grid view clones, and the rules list.
        /// </summary>
        private static void BuildLevelDisplay(Transform body, GameViewScript gameView, GridViewScript gridView, RulesViewScript rulesView)
        {
            gameView.levelDisplayPanel = GameScene.Node("Level Display Panel", body, 1000, 576);
            Transform panel = gameView.levelDisplayPanel.transform;
            gridView.levelDisplayPanel = gameView.levelDisplayPanel;

            // The grid panel is 600 by 380 at (180, 80), so its top edge is at 80 + 190 = 270.
            gridView.gridPanel = GameScene.Node("Grid Panel", panel, 600, 380, 180, 80);
            gridView.gridPanel.AddComponent<LayoutElement>();
            // Layer order is draw order: backgrounds first, then cell borders and outside borders,
            // with walls on top. Terminal.PrintGrid reads the outside-borders layer to find the
            // grid's edges.
            gridView.gridBackgroundsPanel = GameScene.Node("Grid Backgrounds", gridView.gridPanel.transform);
            gridView.gridCellBordersPanel = GameScene.Node("Grid Cell Borders", gridView.gridPanel.transform);
            gridView.gridOutsideBordersPanel = GameScene.Node("Grid Outside Borders", gridView.gridPanel.transform);
            gridView.gridWallsPanel = GameScene.Node("Grid Walls", gridView.gridPanel.transform);

            // Centred at y 300, this 40-high strip spans 280 to 320, which leaves a 10-unit gap
            // above the grid's top edge at 270.
            gridView.gridButtonsPanel = GameScene.Node("Grid Buttons Panel", panel, 600, 40, 180, 300);
            GameObject players = GameScene.Node("Player Buttons", gridView.gridButtonsPanel.transform);
            gridView.playerButtons = new List<Button>();
            // Each button's name is the string itself. Terminal.PrintScreen lists the enabled
            // player buttons by these names, in this order.
            foreach (string name in new[] { "Stop", "Pause", "Step", "Play", "PlayFaster" })
            {
                GameObject button = GameScene.Node(name, players.transform, 40, 40);
                button.AddComponent<Image>();
                gridView.playerButtons.Add(button.AddComponent<Button>());
                button.AddComponent<PlayerButtonScript>();
            }
            GameObject navigation = GameScene.Node("Grid Navigation", gridView.gridButtonsPanel.transform);
            gridView.activeGridButtons = new List<Button>();
            // Each navigation button is named after its enum value and carries that value as its
            // buttonType, in First, Previous, Next, Last order.
            foreach (ActiveGridButtonType type in new[] { ActiveGridButtonType.First, ActiveGridButtonType.Previous, ActiveGridButtonType.Next, ActiveGridButtonType.Last })
            {
                GameObject button = GameScene.Node(type.ToString(), navigation.transform, 40, 40);
                button.AddComponent<Image>();
                gridView.activeGridButtons.Add(button.AddComponent<Button>());
                button.AddComponent<ActiveGridButtonScript>().buttonType = type;
            }
            // Both labels start at their zero values: no cycles run, and 0 of 0 grids.
            gridView.cyclesText = GameScene.Label("Cycles", gridView.gridButtonsPanel.transform, "0");
            gridView.activeGridText = GameScene.Label("Grid Count", gridView.gridButtonsPanel.transform, "0/0");

            // The pawn template is 100 by 100, with Letter as child 0, Action Arrow as child 1 and
            // Color Overlay as child 2. Terminal.PrintGrid reads the arrow as child 1 and takes
            // the cell size as the pawn's scale times this 100, so changing the size or the child
            // order changes what it prints.
            GameObject pawn = GameScene.Node("Pawn", null, 100, 100);
            pawn.AddComponent<Image>().sprite = Resources.Load<Sprite>("TileBackground");
            pawn.AddComponent<GridTextScript>();
            GameScene.Label("Letter", pawn.transform, string.Empty);
            // The arrow starts on the PawnDirection_NO sprite, which Terminal.PrintGrid treats as
            // no planned move.
            GameScene.Node("Action Arrow", pawn.transform).AddComponent<Image>().sprite = Resources.Load<Sprite>("PawnDirection_NO");
            GameScene.Node("Color Overlay", pawn.transform).AddComponent<Image>();
            gridView.gridTextPrefab = GameScene.Prefab(pawn);
            GameObject cell = GameScene.Node("Cell", null, 100, 100);
            cell.AddComponent<Image>();
            cell.AddComponent<GridCellPrefabPanelScript>();
            gridView.gridCellPrefab = GameScene.Prefab(cell);
            // The node is marked before its Image is added, and the field holds the Image
            // component rather than the object.
            gridView.gridBorderImage = GameScene.Prefab(GameScene.Node("Border", null)).AddComponent<Image>();
            // The trash template has an Image but no Text. Terminal.PrintGrid recognises it by its
            // name and draws it as '~'.
            GameObject trash = GameScene.Node("Trash", null, 100, 100);
            trash.AddComponent<Image>().sprite = Resources.Load<Sprite>("Trash");
            trash.SetActive(false);
            gridView.trashPanelPrefab = GameScene.Prefab(trash);

            // The rules panel is 360 by 400 at (-300, 40), to the left of the grid, and its
            // detector carries the help text for the panel.
            rulesView.rulesPanel = GameScene.Node("Rules Panel", panel, 360, 400, -300, 40);
            rulesView.rulesPanel.AddComponent<HelpBubbleDetectorScript>().helpText = "The rules of the displayed rule set, in the order they are tried.";
            GameScene.Node("Rules End", rulesView.rulesPanel.transform);
            // The rule-set header is a child of the level display panel, not of the rules panel,
            // and starts as ALL.
            rulesView.ruleHeaderText = GameScene.Label("Rule Set", panel, "ALL");
            rulesView.ruleTextPrefab = GameScene.Prefab(GameScene.Label("Rule", null, string.Empty));
            // The whole level display starts hidden, sharing the body with the level select panel
            // and the splash screen.
            gameView.levelDisplayPanel.SetActive(false);
        }

        /// <summary>
        /// Builds the bottom strip: the dialog panel, the Next button, the input panel and the Exit
        /// button, all hidden except the dialog panel. It also builds the template for one dialog
        /// entry.
        /// </summary>
        private static void BuildTextArea(Transform canvas, GameControllerScript game, TextControllerScript text, TextViewScript view)
        {
            GameObject area = GameScene.Node("Text Area", canvas, 1024, 160, 0, -300);
            view.dialogPanel = GameScene.Node("Dialog Panel", area.transform, 900, 120, -50, 10);
            // This becomes the dialog panel's child 0, and Terminal.PrintNewDialog starts at child
            // 1 to skip it.
            GameScene.Node("Results Panel", view.dialogPanel.transform, 900, 120);
            // The Next button and the input panel are both 900 by 30 at (-50, -60), so they take
            // the same slot, and both start hidden.
            GameObject advance = GameScene.Node("Dialog Advance Button", area.transform, 900, 30, -50, -60);
            advance.AddComponent<Image>();
            view.dialogAdvanceButton = advance.AddComponent<Button>();
            view.dialogAdvanceButton.onClick.AddListener(text.AdvanceDialogButtonClick);
            GameScene.Label("Label", advance.transform, "Next...");
            advance.SetActive(false);
            view.playerInputPanel = GameScene.Node("Input Panel", area.transform, 900, 30, -50, -60);
            // One InputField serves the game controller, the text view and, through Build, the
            // terminal.
            game.textInput = GameScene.Node("Input Field", view.playerInputPanel.transform, 800, 30).AddComponent<InputField>();
            view.playerTextInput = game.textInput;
            view.playerInputPanel.SetActive(false);
            // The dialog row spans -500 to 400 across. Exit is 80 wide at 460, so it spans 420 to
            // 500, inside the 1024-wide area.
            GameObject exit = GameScene.Node("Exit", area.transform, 80, 30, 460, -60);
            exit.AddComponent<Image>();
            view.exitButton = exit.AddComponent<Button>();
            exit.AddComponent<ExitButtonScript>().gameController = game;
            GameScene.Label("Label", exit.transform, "Exit");
            exit.SetActive(false);

            // In the dialog entry template, child 1 is the dialog frame, whose child 0 is the name
            // and child 1 the text. Terminal.PrintNewDialog reads both by these indexes and
            // compares each entry's text size with this template's.
            GameObject dialog = GameScene.Node("Dialog", null, 900, 60);
            dialog.AddComponent<Image>();
            GameObject portrait = GameScene.Node("Character Portrait Frame", dialog.transform);
            GameScene.Node("Portrait Image", portrait.transform).AddComponent<Image>();
            GameObject textFrame = GameScene.Node("Character Dialog Frame", dialog.transform);
            GameScene.Label("Character Name", textFrame.transform, string.Empty);
            GameScene.Label("Character Text", textFrame.transform, string.Empty);
            view.dialogPrefab = GameScene.Prefab(dialog);
        }

        /// <summary>
        /// Fills the menu bar with five menus, extra rows in the labels menu, a clock and a help
        /// toggle.
        /// </summary>
        private static void BuildMenuBar(Transform canvas, MenuViewScript view)
        {
            // At y 372, the 24-high bar spans 360 to 384, flush with the canvas top at 384.
            GameObject bar = GameScene.Node("Menu Bar", canvas, 1024, 24, 0, 372);
            bar.AddComponent<Image>();
            // The order of these calls sets where the headers sit, because Menu places each header
            // from how many children the bar already has.
            view.osMenu = GameScene.Menu(canvas, bar.transform, "Orange", MenuHeaderType.OperatingSystem, "About This Computer...", "Calculator");
            view.fileMenu = GameScene.Menu(canvas, bar.transform, "File", MenuHeaderType.File, "Save", "Quit");
            view.editMenu = GameScene.Menu(canvas, bar.transform, "Edit", MenuHeaderType.Edit, "Copy", "Paste", "Help", "Toggle Font Size");
            view.labelsMenu = GameScene.Menu(canvas, bar.transform, "Labels", MenuHeaderType.Labels, "None");
            view.reportsMenu = GameScene.Menu(canvas, bar.transform, "Reports", MenuHeaderType.Reports, "Career Progress...", "Personal Evaluation...");
            // These rows are added after Menu's own "None" row. Check Mark must be each row's
            // child 0, because Terminal.PrintScreen ticks a label when its parent's first child is
            // an Image named Check Mark with the label's color.
            foreach (string label in new[] { "Essential", "Hot", "In Progress" })
            {
                GameObject row = GameScene.Node(label, view.labelsMenu.transform, 200, 24);
                row.AddComponent<Image>();
                GameScene.Node("Check Mark", row.transform).AddComponent<Image>();
                GameScene.Node("Swatch", row.transform).AddComponent<Image>();
                GameScene.Label("Label", row.transform, label);
                row.AddComponent<LabelMenuItemScript>();
            }

            // The clock is added after all five headers, so it does not shift their positions,
            // which Menu derives from the bar's child count.
            Text clock = GameScene.Label("Clock", bar.transform, string.Empty);
            clock.transform.localPosition = new Vector3(440f, 0f, 0f);
            // The clock gets both a Button and the clock behaviour, and the button's click calls
            // the behaviour's OnClick.
            clock.gameObject.AddComponent<Button>().onClick.AddListener(clock.gameObject.AddComponent<MenuBarClockTextBehavior>().OnClick);
            // The toggle is 24 by 24 at x 490, between the clock at 440 and the bar's right end at
            // 512.
            GameObject help = GameScene.Node("Help Toggle", bar.transform, 24, 24, 490, 0);
            help.AddComponent<Image>().sprite = Resources.Load<Sprite>("MenuHelpOff");
            help.AddComponent<HelpTogglePanelScript>();
        }

        /// <summary>
        /// A menu-bar header and its drop-down of items, hidden until the header opens it.
        /// </summary>
        private static MenuScript Menu(Transform canvas, Transform bar, string title, MenuHeaderType type, params string[] items)
        {
            // Headers are 90 apart, starting at -480. With 0, 1, 2, 3 and 4 children on the bar, x
            // is -480, -390, -300, -210 and -120. Only headers are added to the bar here, because
            // drop-downs go on the canvas.
            float x = -480f + 90f * bar.childCount;
            GameObject header = GameScene.Node(title, bar, 80, 24, x, 0);
            header.AddComponent<Image>();
            GameScene.Label("Label", header.transform, title);
            MenuHeaderScript headerScript = header.AddComponent<MenuHeaderScript>();
            headerScript.menuType = type;
            // The drop-down hangs under its header: 100 high at y 310, it spans 260 to 360, and
            // the bar's bottom is at 360. It is shifted 60 to the right of the header's x.
            GameObject dropDown = GameScene.Node(title + " Menu", canvas, 200, 100, x + 60f, 310);
            dropDown.AddComponent<Image>();
            headerScript.menu = dropDown.AddComponent<MenuScript>();
            // The header and the drop-down point at each other.
            headerScript.menu.menuHeader = headerScript;
            foreach (string item in items)
            {
                GameObject row = GameScene.Node(item, dropDown.transform, 200, 24);
                row.AddComponent<Image>();
                GameScene.Label("Label", row.transform, item);
                row.AddComponent<MenuItemScript>();
            }
            // The drop-down is hidden after its rows are added, so the rows exist but stay off
            // screen.
            dropDown.SetActive(false);
            return headerScript.menu;
        }

        /// <summary>
        /// Builds four hidden windows in the main window body and links their parts into the menu
        /// view and into the windows' own scripts.
        /// </summary>
        private static void BuildWindows(GameObject body, MenuViewScript view)
        {
            view.aboutThisComputerWindow = GameScene.Window(body, "About This Computer", 320, 160);
            GameScene.Label("Computer", view.aboutThisComputerWindow.transform, "Valentia by Orange Computers");
            view.versionText = GameScene.Label("Version", view.aboutThisComputerWindow.transform, string.Empty);

            view.calculatorWindow = GameScene.Window(body, "Calculator", 200, 260);
            view.calculatorMemoryText = GameScene.Label("Memory", view.calculatorWindow.transform, string.Empty);
            // Window makes the header the window's child 0, and the header's children are the
            // title (0) and then the close button (1). This path therefore reaches the
            // calculator's close button, and changing Window's child order breaks the lookup.
            view.calculatorWindow.transform.GetChild(0).GetChild(1).GetComponent<CloseWindowButtonScript>().calculatorMemoryText = view.calculatorMemoryText;
            var calculator = view.calculatorWindow.AddComponent<CalculatorWindowScript>();
            calculator.displayText = GameScene.Label("Display", view.calculatorWindow.transform, "0");
            // The 18 keys run four per row in reading order. Each key's label is the key string,
            // and its script points back at the calculator.
            foreach (string key in new[] { "7", "8", "9", "/", "4", "5", "6", "*", "1", "2", "3", "-", "0", ".", "±", "+", "C", "=" })
            {
                GameObject button = GameScene.Node("Key " + key, view.calculatorWindow.transform, 40, 40);
                button.AddComponent<Image>();
                GameScene.Label("Label", button.transform, key);
                button.AddComponent<CalculatorButtonScript>().calculatorWindow = calculator;
            }

            view.achievementsWindow = GameScene.Window(body, "Career Progress", 780, 568);
            var achievements = view.achievementsWindow.AddComponent<AchievementsWindowScript>();
            achievements.band1Image = GameScene.Node("Band 1", view.achievementsWindow.transform).AddComponent<Image>();
            achievements.band2Image = GameScene.Node("Band 2", view.achievementsWindow.transform).AddComponent<Image>();
            achievements.band3Image = GameScene.Node("Band 3", view.achievementsWindow.transform).AddComponent<Image>();
            // The band sprites are created with only a name, while the objective and commendation
            // sprites are loaded from Resources.
            achievements.band1Sprite = new Sprite { name = "Band1" };
            achievements.band2Sprite = new Sprite { name = "Band2" };
            achievements.band3Sprite = new Sprite { name = "Band3" };
            achievements.objectiveSprite = Resources.Load<Sprite>("Trophy_Active");
            achievements.commendationSprite = Resources.Load<Sprite>("Ribbon_Active");
            achievements.objectivesPanel = GameScene.Node("Objectives", view.achievementsWindow.transform);
            // Entry leaves each list with the template first and an End child after it.
            achievements.objectivePrefab = GameScene.Entry(achievements.objectivesPanel.transform, "Objective");
            achievements.commendationsPanel = GameScene.Node("Commendations", view.achievementsWindow.transform);
            achievements.commendationPrefab = GameScene.Entry(achievements.commendationsPanel.transform, "Commendation");

            view.evaluationWindow = GameScene.Window(body, "Personal Evaluation", 780, 568);
            var report = view.evaluationWindow.AddComponent<ProgressReportWindowScript>();
            report.summaryText = GameScene.Label("Summary", view.evaluationWindow.transform, string.Empty);
            report.reportText = GameScene.Label("Report", view.evaluationWindow.transform, string.Empty);
        }

        /// <summary>
        /// A window, hidden at first, with a header that drags it within the main window body and
        /// a close button.
        /// </summary>
        private static GameObject Window(GameObject body, string title, float width, float height)
        {
            GameObject window = GameScene.Node(title + " Window", body.transform, width, height);
            window.AddComponent<Image>();
            // The header is a full-width, 20-high bar whose top meets the window's. At height 160,
            // y = 80 - 10 = 70, so it spans 60 to 80.
            GameObject header = GameScene.Node(title + " Header", window.transform, width, 20, 0, height / 2f - 10f);
            header.AddComponent<Image>();
            var drag = header.AddComponent<DraggableWindowHeaderScript>();
            drag.parentWindow = window;
            drag.boundaryWindow = body;
            GameScene.Label("Title", header.transform, title);
            // The close button is 16 wide at x = 10 - width/2. For width 320 that is -150,
            // spanning -158 to -142, 2 in from the header's left edge at -160. It is the header's
            // child 1, after the title, which BuildWindows relies on.
            GameObject close = GameScene.Node("Close " + title, header.transform, 16, 16, 10f - width / 2f, 0);
            close.AddComponent<Image>();
            close.AddComponent<CloseWindowButtonScript>().windowPanel = window;
            window.SetActive(false);
            return window;
        }

        /// <summary>
        /// The first entry of an achievements list (icon, then text) and the list's closing child.
        /// </summary>
        private static GameObject Entry(Transform list, string name)
        {
            GameObject entry = GameScene.Node(name, list);
            GameScene.Node("Icon", entry.transform).AddComponent<Image>();
            // Entry text is gray, while other labels keep the default black.
            GameScene.Label("Text", entry.transform, string.Empty).color = Color.gray;
            GameScene.Node("End", list);
            return entry;
        }

        /// <summary>
        /// Creates a named node under the given parent, or as a root when the parent is null.
        /// SetParent with false keeps the given values local to the parent. Omitted arguments leave
        /// a zero size at the parent's origin, which is how the layer and frame nodes are made.
        /// </summary>
        private static GameObject Node(string name, Transform parent, float width = 0f, float height = 0f, float x = 0f, float y = 0f)
        {
            var node = new GameObject(name);
            node.transform.SetParent(parent, false);
            var rect = (RectTransform)node.transform;
            rect.sizeDelta = new Vector2(width, height);
            rect.localPosition = new Vector3(x, y, 0f);
            return node;
        }

        private static Text Label(string name, Transform parent, string value)
        {
            // Labels are zero-size nodes at the parent's origin. Callers that need another color,
            // position or visibility change it on the returned Text.
            Text label = GameScene.Node(name, parent).AddComponent<Text>();
            label.text = value;
            label.color = GameScene.Black;
            return label;
        }

        private static GameObject Prefab(GameObject prefab)
        {
            // Returns its argument, so marking can sit inside an assignment.
            SceneHost.MarkAsPrefab(prefab);
            return prefab;
        }

        private static T Prefab<T>(T prefab) where T : Component
        {
            // Marks the component's object but returns the component, so typed fields such as a
            // Text can take the result directly.
            SceneHost.MarkAsPrefab(prefab.gameObject);
            return prefab;
        }
    }
}
