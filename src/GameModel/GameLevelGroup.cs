/*
 * Groups levels under a display name with a level-select visibility flag; a new group starts
 * hidden with an empty level list.
 */
using System;
using System.Collections.Generic;

namespace MINELIX.LanguageArts.GameModel
{
    [Serializable]
    public class GameLevelGroup
    {
		public GameLevelGroup (string name)
		{
			this.Name = name;
            this.Levels = new List<GameLevel>();
			this.IsVisibleInLevelSelect = false;
		}

		public string Name { get; set; }

        public List<GameLevel> Levels { get; set; }

		public bool IsVisibleInLevelSelect { get; set; }
    }
}
