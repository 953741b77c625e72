/*
 * Holds the single shared game state: the player name, objective progress, the level groups, and
 * the levels being played or selected. The instance is built once when the type initializes, and
 * callers reach it only through GetInstance. Its private constructor fills every level group and
 * points CurrentLevel at the first orientation level. Other code relies on the group indexes fixed
 * by LoadAllLevels, such as indexes 1 to 3 for the report statistics.
 */
using System;
using System.Collections.Generic;
using MINELIX.LanguageArts.RuleModel;
using MINELIX.LanguageArts.GridModel;
using MINELIX.LanguageArts.GameModel.Levels;

namespace MINELIX.LanguageArts.GameModel
{
    public class GameData
    {
		private static GameData instance = new GameData();

		public static string VersionNumber = "1.1.191015";

        private GameData()
        {
            this.InitializeData();
        }

		/// <summary>
		/// Gets or sets the state (screen) of the game.
		/// </summary>
		/// <value>The current state of the game.</value>
		public GameState CurrentGameState { get; set; }

		public string PlayerName { get; set; }

        public ObjectivesProgress Progress { get; set; }

        public List<GameLevelGroup> AllLevels { get; set; }

        public GameLevel CurrentLevel { get; set; }

        public GameLevel SelectedLevel { get; set; }

        public SolutionData CurrentSolution { get; set; }

		public string EvaluationReport { get; set; }

		/// <summary>
		/// Scans the group at index 5, which LoadAllLevels leaves empty, for a color-enabled level.
		/// If none is found, falls back to whether the first level of group 3 is selectable in
		/// level select.
		/// </summary>
		public bool IsColorCommandAvailable
		{
			get
			{
				foreach (GameLevel level in this.AllLevels[5].Levels)
				{
					if (level.IsColorEnabled)
					{
						return true;
					}
				}

				return (this.AllLevels != null && this.AllLevels[3].Levels[0].IsSelectableInLevelSelect);
			}
		}

		/// <summary>
		/// Stays null until LoadFileData runs.
		/// </summary>
		internal TriviaData Trivia { get; private set; }

		public static GameData GetInstance ()
		{
			return instance;
		}

		/// <summary>
		/// Determines how many rules currently exist in the active rule set.
		/// </summary>
		/// <returns>The current rules count.</returns>
		internal int CountCurrentRules ()
		{
			// A missing current level, a null rule dictionary or an empty one all count as zero;
			// otherwise the rules of every set are summed.
			if (this.CurrentLevel == null || this.CurrentLevel.Rules == null || this.CurrentLevel.Rules.Count == 0) {
				return 0;
			}

			int count = 0;

			foreach (RuleSet set in this.CurrentLevel.Rules.Values) {
				count += set.Rules.Count;
			}

			return count;
		}

		internal void LoadFileData ()
		{
			this.Trivia = new TriviaData ();
		}

		/// <summary>
		/// Initializes the game data.
		/// </summary>
        private void InitializeData()
        {
			// Placeholder name used until the player supplies one; EvaluationReport substitutes
			// whatever name is set when the report object is created.
			this.PlayerName = "Unknown";
			this.Progress = new ObjectivesProgress();

			this.LoadAllLevels ();

			this.SelectedLevel = null;
			// LoadAllLevels must run first, because this line reads the first level of the
			// orientation group.
			this.CurrentLevel = this.AllLevels [ 0 ].Levels [ 0 ];
			this.CurrentGameState = GameState.SplashScreen;
        }
        
		/// <summary>
		/// Creates the level groups and their levels.
		/// </summary>
        private void LoadAllLevels ()
        {
			// The order of the Add calls fixes each group's index, and other code addresses groups
			// by number: 1 to 3 for the engineer groups, and 3 and 5 for color availability.
			this.AllLevels = new List<GameLevelGroup>();

			GameLevelGroup orientation = new GameLevelGroup ("Orientation");
			GameLevelGroup associateEngineer = new GameLevelGroup ("Associate Language Engineer");
			GameLevelGroup engineer = new GameLevelGroup ("Language Engineer");
			GameLevelGroup seniorEngineer = new GameLevelGroup ("Senior Language Engineer");
			GameLevelGroup puzzleClub = new GameLevelGroup ("CCC Puzzle Club");
			GameLevelGroup creatorsClub = new GameLevelGroup ("CCC Creators Club");

			this.AllLevels.Add (orientation);
			this.AllLevels.Add (associateEngineer);
			this.AllLevels.Add (engineer);
			this.AllLevels.Add (seniorEngineer);
			this.AllLevels.Add (puzzleClub);
			this.AllLevels.Add (creatorsClub);

			orientation.IsVisibleInLevelSelect = true;
			orientation.Levels.Add (new GameIntro ());
			orientation.Levels.Add (new Tutorial01 ());
			orientation.Levels.Add (new Tutorial02 ());
			orientation.Levels.Add (new Tutorial03 ());
			orientation.Levels.Add (new Tutorial04 ());

			associateEngineer.IsVisibleInLevelSelect = false;
			associateEngineer.Levels.Add (new Associate01 ());
			associateEngineer.Levels.Add (new Associate02 ());
			associateEngineer.Levels.Add (new Associate03 ());
			associateEngineer.Levels.Add (new Associate04 ());

			engineer.IsVisibleInLevelSelect = false;
			engineer.Levels.Add (new Engineer01 ());
			engineer.Levels.Add (new Engineer02 ());
			engineer.Levels.Add (new Engineer03 ());
			engineer.Levels.Add (new Engineer04 ());

			seniorEngineer.IsVisibleInLevelSelect = false;
			seniorEngineer.Levels.Add (new Senior01 ());
			seniorEngineer.Levels.Add (new Senior02 ());
			seniorEngineer.Levels.Add (new Senior03 ());
			seniorEngineer.Levels.Add (new Senior04 ());

			// The puzzle club keeps the hidden default from its constructor, and the creators club
			// receives no levels here.
			puzzleClub.Levels.Add (new PuzzleA01 ());
			puzzleClub.Levels.Add (new PuzzleA02 ());
			puzzleClub.Levels.Add (new PuzzleC01 ());
			puzzleClub.Levels.Add (new PuzzleC02 ());
        }
    }
}
