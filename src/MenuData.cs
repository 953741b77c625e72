/*
 * Holds a fixed, in-memory model of the menu bar. A single shared MenuData, created when the class
 * is first used, owns a list of named menus. Each menu has items that carry an optional keyboard
 * shortcut and enabled, selected and separator flags. Selection is stored as flags rather than as
 * a reference, so the selected menu is found by scanning.
 */
using MINELIX.LanguageArts.GameModel;
using System;
using System.Collections.Generic;

namespace MINELIX.LanguageArts
{
    public class MenuData
    {
        private MenuData()
        {
            this.Menus = new List<Menu>();
            PopulateMenus();
        }

        public List<Menu> Menus { get; set; }
        /// <summary>
        /// Built by the static initializer, so the menus are populated once before GetInstance
        /// first returns.
        /// </summary>
        private static MenuData instance = new MenuData();

        public static MenuData GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// Returns the first menu whose Name equals key exactly, or null if none does. A null or
        /// empty key throws ArgumentNullException.
        /// </summary>
        public Menu GetMenu(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentNullException("key");
            }

            foreach (var menu in this.Menus)
            {
                if (menu.Name == key)
                {
                    return menu;
                }
            }
            return null;
        }

        /// <summary>
        /// Clears the item selections of every menu and marks only selectedMenu as selected.
        /// Passing null, or a menu that is not in the list, leaves no menu selected.
        /// </summary>
        public void Select(Menu selectedMenu)
        {
            foreach (var menu in this.Menus)
            {
                menu.ClearAllSelections();
                menu.IsSelected = menu == selectedMenu;
            }
        }

        /// <summary>
        /// Returns the first menu flagged as selected, or null if there is none.
        /// </summary>
        public Menu GetSelectedMenu()
        {
            foreach (var menu in this.Menus)
            {
                if (menu.IsSelected)
                {
                    return menu;
                }
            }
            return null;
        }

        public void ClearAllSelections()
        {
            foreach (var menu in this.Menus)
            {
                menu.IsSelected = false;
                menu.ClearAllSelections();
            }
        }

        public bool IsAnyMenuSelected()
        {
            return this.GetSelectedMenu() != null;
        }

        /// <summary>
        /// Builds the Fruit, File and Edit menus in bar order. The Fruit menu's single item has no
        /// shortcut, and the Edit menu gets a separator between Redo and Cut.
        /// </summary>
        private void PopulateMenus()
        {
            var osMenu = new Menu("Fruit");
            var fileMenu = new Menu("File");
            var editMenu = new Menu("Edit");

            this.Menus.Add(osMenu);
            this.Menus.Add(fileMenu);
            this.Menus.Add(editMenu);

            osMenu.Items.Add(new MenuItem("About this computer"));

            fileMenu.Items.Add(new MenuItem("Open Save", 'O'));
            fileMenu.Items.Add(new MenuItem("Save Game", 'S'));

            editMenu.Items.Add(new MenuItem("Undo", 'Z'));
            editMenu.Items.Add(new MenuItem("Redo", 'Y'));
            editMenu.Items.Add(MenuItem.CreateSeparator());
            editMenu.Items.Add(new MenuItem("Cut", 'X'));
            editMenu.Items.Add(new MenuItem("Copy", 'C'));
            editMenu.Items.Add(new MenuItem("Paste", 'V'));
        }
    }

    public class Menu
    {
        public string Name { get; set; }
        public List<MenuItem> Items { get; set; }
        public bool IsEnabled { get; set; }
        public bool IsSelected { get; set; }

        public Menu(string name)
        {
            this.Name = name;
            this.Items = new List<MenuItem>();
            this.IsEnabled = true;
            this.IsSelected = false;
        }

        public void ClearAllSelections()
        {
            foreach (var item in this.Items)
            {
                item.IsSelected = false;
            }
        }
    }

    public class MenuItem
    {
        public string Name { get; set; }
        public char Shortcut { get; set; }
        /// <summary>
        /// Sentinel meaning no shortcut. HasShortCut compares against it, so an item given "~" as
        /// its shortcut also reports none.
        /// </summary>
        private static char noShortcut = '~';
        public bool IsEnabled { get; set; }
        public bool IsSelected { get; set; }
        public bool IsSeparator { get; set; }
        public bool HasShortCut
        {
            get
            {
                return this.Shortcut != MenuItem.noShortcut;
            }
        }
        public MenuItem(string name)
        {
            this.Name = name;
            this.Shortcut = MenuItem.noShortcut;
            this.IsEnabled = true;
            this.IsSelected = false;
            this.IsSeparator = false;
        }

        public MenuItem(string name, char shortcut)
            : this(name)
        {
            this.Shortcut = shortcut;
        }

        public static MenuItem CreateSeparator()
        {
            // Separators are created disabled and carry the placeholder name "Separator".
            return new MenuItem("Separator") { IsSeparator = true, IsEnabled = false };
        }
    }
}
