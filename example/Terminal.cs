/*
 * Drives the scene from console lines and reports what it shows. ReadInput runs on a background
 * thread and only queues lines. Update runs each frame, takes at most one line, and either types
 * it into the input field or runs a slash command: sending pointer events, pressing a key,
 * waiting, printing the screen or setting the clipboard. Program's loop calls PrintNewDialog after
 * each frame to echo new dialog entries, and stops once IsInputFinished holds and no coroutine
 * runs. Find and MovePointer share the hovered chain, and PrintGrid rebuilds the grid from object
 * positions.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using MINELIX.LanguageArts.Scripts;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace MINELIX.LanguageArts.Example
{
    /// <summary>
    /// The player's hands and eyes at a terminal, in the scene as Unity's event system is: each
    /// frame it takes at most one input line and delivers it as typing, pointer or key input.
    /// </summary>
    public class Terminal : MonoBehaviour
    {
        /// <summary>
        /// These fields are set by GameScene.Build.
        /// </summary>
        public InputField inputField;
        public TextViewScript textView;
        public GridViewScript gridView;

        /// <summary>
        /// Matches opening and closing b, i, color and size tags, with any =value, so
        /// "&lt;color=red&gt;Next&lt;/color&gt;" compares as "Next".
        /// </summary>
        private static readonly Regex RichTextTags = new Regex("</?(b|i|color|size)(=[^>]*)?>");
        /// <summary>
        /// The reader thread fills this queue and Update empties it on the frame thread, hence the
        /// concurrent queue.
        /// </summary>
        private readonly ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
        /// <summary>
        /// Each dialog object is printed once, and entries are never removed.
        /// </summary>
        private readonly HashSet<GameObject> printedDialogs = new HashSet<GameObject>();
        /// <summary>
        /// Holds the last pointer target and all its parents, so MovePointer can send exit and
        /// enter only to what changed.
        /// </summary>
        private List<GameObject> hovered = new List<GameObject>();
        /// <summary>
        /// This flag is written by the reader thread and read by the frame thread.
        /// </summary>
        private volatile bool isEndOfInput;
        private bool isWaiting;
        private DateTime waitEnd;
        /// <summary>
        /// Set by /key, so that the field's text is echoed once after the next frame.
        /// </summary>
        private bool isShowingInput;

        /// <summary>
        /// Input counts as finished only when standard input has closed, every queued line has been
        /// taken, and no /wait is pending.
        /// </summary>
        internal bool IsInputFinished { get { return this.isEndOfInput && this.lines.IsEmpty && !this.isWaiting; } }

        internal void ReadInput()
        {
            string line;
            // ReadLine returns null at the end of the stream, which ends the loop.
            while ((line = Console.ReadLine()) != null)
            {
                this.lines.Enqueue(line);
            }
            this.isEndOfInput = true;
        }

        /// <summary>
        /// Prints each dialog line that appeared since the last call, as 'Speaker: text'.
        /// </summary>
        internal void PrintNewDialog()
        {
            Transform panel = this.textView.dialogPanel.transform;
            // Starts at 1 because child 0 of the dialog panel is the Results Panel that GameScene
            // adds.
            for (int i = 1; i < panel.childCount; i++)
            {
                Transform dialog = panel.GetChild(i);
                // HashSet.Add returns false for an entry already printed, so that entry is
                // skipped.
                if (this.printedDialogs.Add(dialog.gameObject))
                {
                    Text line = dialog.GetChild(1).GetChild(1).GetComponent<Text>();
                    // Adds a prefix only when the entry's text size differs from the template's.
                    // With a size of 24 against a template's 14, the line starts "(font 24) ".
                    string font = line.fontSize == this.textView.dialogPrefab.transform.GetChild(1).GetChild(1).GetComponent<Text>().fontSize ? string.Empty : string.Format("(font {0}) ", line.fontSize);
                    Console.WriteLine("{0}{1}: {2}", font, dialog.GetChild(1).GetChild(0).GetComponent<Text>().text, line.text);
                }
            }
            if (this.isShowingInput)
            {
                this.isShowingInput = false;
                Console.WriteLine("[input] " + this.inputField.text);
            }
        }

        private void Update()
        {
            // A wait ends only when the time is up and no coroutine runs. "/wait" with no number
            // sets the time to now, so it waits only for coroutines.
            if (this.isWaiting && (SceneHost.IsAnyCoroutineRunning || DateTime.Now < this.waitEnd))
            {
                return;
            }
            this.isWaiting = false;
            string line;
            // At most one line is taken per frame, so each command's effects get a frame to run
            // before the next line.
            if (!this.lines.TryDequeue(out line))
            {
                return;
            }
            // Lines without a leading slash, including an empty line, are typed.
            if (!line.StartsWith("/"))
            {
                this.Type(line);
                return;
            }
            // Splits at the first space only, so the argument keeps its inner spaces: "/click
            // Next..." gives "/click" and "Next...".
            string[] words = line.Split(new[] { ' ' }, 2);
            string argument = words.Length > 1 ? words[1].Trim() : string.Empty;
            switch (words[0])
            {
                case "/click":
                    this.Click(argument);
                    break;
                case "/hover":
                    this.MovePointer(this.Find(argument, false));
                    break;
                case "/leave":
                    this.MovePointer(null);
                    break;
                case "/key":
                    // Any argument other than "up", including none, presses the down arrow.
                    SceneHost.PressKey(argument == "up" ? KeyCode.UpArrow : KeyCode.DownArrow);
                    this.isShowingInput = true;
                    break;
                case "/drag":
                    this.Drag(argument);
                    break;
                case "/wait":
                    int milliseconds;
                    this.isWaiting = true;
                    // A missing or unparsable number waits 0 ms.
                    this.waitEnd = DateTime.Now.AddMilliseconds(int.TryParse(argument, out milliseconds) ? milliseconds : 0);
                    break;
                case "/screen":
                    this.PrintScreen();
                    break;
                case "/copy":
                    // The two characters backslash and n become a line break, so "/copy a\nb"
                    // copies two lines.
                    GUIUtility.systemCopyBuffer = argument.Replace("\\n", "\n");
                    break;
                default:
                    // Unknown commands, and "/" alone, print this list.
                    Console.WriteLine("Commands: /click NAME, /hover NAME, /leave, /key up, /key down, /drag NAME DX DY, /wait [MS], /screen, /copy TEXT");
                    break;
            }
        }

        /// <summary>
        /// Typing replaces the field's selected text and Enter submits it; an empty line only
        /// presses Enter.
        /// </summary>
        private void Type(string line)
        {
            if (!this.inputField.gameObject.activeInHierarchy)
            {
                // The line was already dequeued, so it is dropped.
                Console.WriteLine("There is no input field to type in.");
                return;
            }
            if (line.Length > 0)
            {
                // An empty line keeps the field's current text.
                this.inputField.text = line;
            }
            // Calling onEndEdit with the field's text is how Enter is delivered.
            this.inputField.onEndEdit.Invoke(this.inputField.text);
        }

        private void Click(string name)
        {
            // When nothing matches, Find has already printed a message.
            GameObject target = this.Find(name, true);
            if (target != null)
            {
                this.MovePointer(target);
                // Down, up and click are sent in that order. ExecuteHierarchy sends each one to
                // the target or to its nearest parent that handles it.
                var data = new PointerEventData { position = Input.mousePosition };
                ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler);
                ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerUpHandler);
                ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerClickHandler);
            }
        }

        private void Drag(string argument)
        {
            string[] words = argument.Split(' ');
            float dx, dy;
            // The last two words are the offsets and all earlier words are the name, so "/drag
            // Calculator Header 10 -5" drags "Calculator Header" 10 right and 5 down. Fewer than
            // three words gives the usage line.
            GameObject target = words.Length < 3 ? null : this.Find(string.Join(" ", words.Take(words.Length - 2)), true);
            if (target == null || !float.TryParse(words[words.Length - 2], out dx) || !float.TryParse(words[words.Length - 1], out dy))
            {
                Console.WriteLine("Usage: /drag NAME DX DY");
                return;
            }
            this.MovePointer(target);
            var data = new PointerEventData { position = Input.mousePosition };
            ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.beginDragHandler);
            // The pointer moves by the offset between begin-drag and drag, and end-drag gets the
            // same moved position.
            SceneHost.SetPointer(Input.mousePosition + new Vector3(dx, dy, 0f));
            data.position = Input.mousePosition;
            ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.dragHandler);
            ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.endDragHandler);
            Console.WriteLine("{0} is now at {1}", target.name, (Vector2)target.transform.position);
        }

        /// <summary>
        /// Moves the pointer onto the target, sending exit to the objects it leaves and enter to
        /// the ones it comes onto, each along its parents.
        /// </summary>
        private void MovePointer(GameObject target)
        {
            var chain = new List<GameObject>();
            // A null target gives an empty chain, so every hovered object gets exit.
            for (Transform t = target == null ? null : target.transform; t != null; t = t.parent)
            {
                chain.Add(t.gameObject);
            }
            // With no target, the position is (-1, -1).
            var data = new PointerEventData { position = target == null ? new Vector2(-1f, -1f) : (Vector2)target.transform.position };
            // Null entries in the old chain are skipped.
            foreach (GameObject left in this.hovered.Where(go => go != null && !chain.Contains(go)))
            {
                ExecuteEvents.Execute(left, data, ExecuteEvents.pointerExitHandler);
            }
            foreach (GameObject entered in chain.Where(go => !this.hovered.Contains(go)))
            {
                ExecuteEvents.Execute(entered, data, ExecuteEvents.pointerEnterHandler);
            }
            this.hovered = chain;
            SceneHost.SetPointer(data.position);
        }

        /// <summary>
        /// The first visible object whose name or visible text is NAME, else whose text contains
        /// it; one that handles the pointer comes before one that doesn't.
        /// </summary>
        private GameObject Find(string name, bool wantsHandler)
        {
            List<GameObject> visible = SceneHost.All().Where(go => go.activeInHierarchy).ToList();
            // Exact name or label matches come before objects whose label merely contains the
            // name, and an empty name gets exact matches only. An object can appear in both parts,
            // which does not matter because only the first is used.
            IEnumerable<GameObject> matches = visible.Where(go => go.name == name || Terminal.Label(go) == name)
                .Concat(visible.Where(go => name.Length > 0 && (Terminal.Label(go) ?? string.Empty).Contains(name)));
            // OrderBy is stable and false sorts before true. With wantsHandler, objects that
            // handle the pointer move ahead and each group keeps its exact-before-partial order.
            // Without it the key is always false, so the order stays as found.
            GameObject found = matches.OrderBy(go => wantsHandler && !Terminal.HandlesPointer(go)).FirstOrDefault();
            if (found == null)
            {
                Console.WriteLine("Nothing named '{0}' is on the screen.", name);
            }
            return found;
        }

        private static bool HandlesPointer(GameObject go)
        {
            // Checks the object and each parent, so a label inside a button counts as handling the
            // pointer.
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                if (t.GetComponent<IPointerClickHandler>() != null || t.GetComponent<IPointerDownHandler>() != null || t.GetComponent<IBeginDragHandler>() != null)
                {
                    return true;
                }
            }
            return false;
        }

        private static string Label(GameObject go)
        {
            Text text = go.GetComponent<Text>();
            // Returns null for objects without Text. The text is compared without rich-text tags
            // or surrounding spaces.
            return text == null ? null : Terminal.RichTextTags.Replace(text.text, string.Empty).Trim();
        }

        /// <summary>
        /// Every visible text in tree order, then the grid as laid out, the cycles and the enabled
        /// player and grid buttons.
        /// </summary>
        private void PrintScreen()
        {
            Console.WriteLine("---- screen ----");
            foreach (GameObject go in SceneHost.All().Where(go => go.activeInHierarchy))
            {
                Text text = go.GetComponent<Text>();
                if (text != null && text.text.Length > 0)
                {
                    // Ticks a label when its parent's first child is an Image named Check Mark
                    // whose color equals the label's, which matches the label menu rows that
                    // GameScene builds.
                    Image mark = text.transform.parent == null ? null : text.transform.parent.GetChild(0).GetComponent<Image>();
                    bool isTicked = mark != null && mark.name == "Check Mark" && mark.color.Equals(text.color);
                    Console.WriteLine((isTicked ? "✓ " : string.Empty) + Terminal.ColorTag(text.color) + text.text);
                }
                // Input fields are printed even when empty.
                if (go.GetComponent<InputField>() != null)
                {
                    Console.WriteLine("[input] " + go.GetComponent<InputField>().text);
                }
            }
            // The grid section appears only while the grid panel is visible.
            if (this.gridView.gridPanel.activeInHierarchy)
            {
                this.PrintGrid();
                Console.WriteLine("Cycles: " + this.gridView.cyclesText.text);
                Console.WriteLine("Player buttons enabled: " + string.Join(" ", this.gridView.playerButtons.Where(b => b.interactable).Select(b => b.name)));
                Console.WriteLine("Grid buttons enabled: " + string.Join(" ", this.gridView.activeGridButtons.Where(b => b.interactable).Select(b => b.name)));
            }
            Console.WriteLine("----------------");
        }

        /// <summary>
        /// Places each pawn in its row and column from its position: the thick outer border lines
        /// give the grid's edges, and the pawn's scale gives the cell size.
        /// </summary>
        private void PrintGrid()
        {
            // Pawns are active children of the grid panel that carry a GridTextScript or are named
            // like the trash template.
            List<RectTransform> pawns = Enumerable.Range(0, this.gridView.gridPanel.transform.childCount)
                .Select(i => this.gridView.gridPanel.transform.GetChild(i))
                .Where(t => t.gameObject.activeInHierarchy && (t.GetComponent<GridTextScript>() != null || t.name.StartsWith("Trash")))
                .Cast<RectTransform>().ToList();
            List<RectTransform> borders = Enumerable.Range(0, this.gridView.gridOutsideBordersPanel.transform.childCount)
                .Select(i => (RectTransform)this.gridView.gridOutsideBordersPanel.transform.GetChild(i)).ToList();
            if (pawns.Count == 0 || borders.Count == 0)
            {
                return;
            }
            // The pawn template is 100 wide, so a scale of 0.8 gives cells of 80. The first pawn's
            // scale is used for all of them.
            float cell = pawns[0].localScale.x * 100f;
            // Outer borders 3 wide are the vertical edges and those 3 tall are the horizontal
            // ones. The outermost of each give left, right, bottom and top.
            float left = borders.Where(b => b.sizeDelta.x == 3f).Min(b => b.localPosition.x);
            float right = borders.Where(b => b.sizeDelta.x == 3f).Max(b => b.localPosition.x);
            float bottom = borders.Where(b => b.sizeDelta.y == 3f).Min(b => b.localPosition.y);
            float top = borders.Where(b => b.sizeDelta.y == 3f).Max(b => b.localPosition.y);
            // With top 160, bottom -160 and cell 80, (160 - -160) / 80 gives 4 rows.
            int rows = (int)Math.Round((top - bottom) / cell);
            int columns = (int)Math.Round((right - left) / cell);
            var grid = Enumerable.Range(0, rows).Select(_ => Enumerable.Repeat('.', columns).ToArray()).ToArray();
            var planned = new List<string>();
            foreach (RectTransform pawn in pawns)
            {
                // Rows count down from the top and columns count right from the left. A pawn 80
                // below top and 160 right of left, with cell 80, lands in row 1, column 2.
                int row = (int)Math.Round((top - pawn.anchoredPosition.y) / cell);
                int column = (int)Math.Round((pawn.anchoredPosition.x - left) / cell);
                Text letter = pawn.GetComponentInChildren<Text>();
                // Pawns outside the grid are not drawn, but they are still checked for a planned
                // move and for selection.
                if (row >= 0 && row < rows && column >= 0 && column < columns)
                {
                    // Trash has no Text and shows as '~'; a pawn shows the first character of its
                    // letter.
                    grid[row][column] = letter == null ? '~' : letter.text[0];
                }
                // Child 1 is the Action Arrow in the pawn template, and the default
                // PawnDirection_NO sprite means no planned move.
                Sprite arrow = letter == null ? null : pawn.GetChild(1).GetComponent<Image>().sprite;
                if (arrow != null && arrow.name != "PawnDirection_NO")
                {
                    // After the pawn's letter, the direction is printed as the sprite name without
                    // "PawnDirection_" or "Pawn", upper-cased.
                    planned.Add(letter.text + " " + arrow.name.Replace("PawnDirection_", string.Empty).Replace("Pawn", string.Empty).ToUpperInvariant());
                }
                // A pawn counts as selected when its own sprite is TileBackgroundSelected. This
                // line prints before the grid rows.
                if (letter != null && pawn.GetComponent<Image>().sprite != null && pawn.GetComponent<Image>().sprite.name == "TileBackgroundSelected")
                {
                    Console.WriteLine("Selected pawn: " + letter.text);
                }
            }
            Console.WriteLine("Grid:");
            foreach (char[] row in grid)
            {
                Console.WriteLine("  " + new string(row));
            }
            if (planned.Count > 0)
            {
                Console.WriteLine("Planned: " + string.Join(", ", planned));
            }
        }

        private static string ColorTag(Color color)
        {
            var names = new Dictionary<string, Color> { { "white", Color.white }, { "gray", Color.gray }, { "red", Color.red }, { "green", Color.green }, { "blue", Color.blue } };
            // Black is the Label default, so it gets no tag.
            if (color.Equals(Color.black))
            {
                return string.Empty;
            }
            string name = names.Where(n => n.Value.Equals(color)).Select(n => n.Key).FirstOrDefault();
            // Unnamed colors print as components with up to two decimals: (1, 0.5, 0) gives "[rgb
            // 1 0.5 0] ".
            return string.Format(CultureInfo.InvariantCulture, "[{0}] ", name ?? string.Format(CultureInfo.InvariantCulture, "rgb {0:0.##} {1:0.##} {2:0.##}", color.r, color.g, color.b));
        }
    }
}
