/*
 * Runs the opening story scene as a dialog-only level with no grid, collecting the player's name
 * and a year through typed input. It answers with text built from baby-name trivia.
 * HandleUserTextInput checks the current statement's reference string: for 'EnterName' it
 * validates and stores the name, and for 'EnterYear' it builds a year-specific reply.
 * GetGeneratedDialog replaces the 'ReactToName' step with a generated reaction, once. The name
 * lives in the GameData singleton, so 'EnterName' must come before 'ReactToName' for the reaction
 * to read it. Two private properties carry state between calls: a count of rejected names and
 * whether the reaction has been produced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MINELIX.LanguageArts.GridModel;

namespace MINELIX.LanguageArts.GameModel.Levels
{
    public class GameIntro : GameLevel
    {
        public GameIntro() {
            InitializeLevelData();
        }

        /// <summary>
        /// Counts rejected names over the life of this level instance and is never reset, so only
        /// the first rejection gets the longer explanation.
        /// </summary>
        private int NumInvalidNamesEntered { get; set; }
        /// <summary>
        /// Set once the name reaction has been generated, so later calls at the same statement fall
        /// through to the base behaviour.
        /// </summary>
        private bool HasReactedToName { get; set; }

        public override bool IsSolved(GameData gameData, PuzzleGrid startGrid, PuzzleGrid checkGrid)
        {
            //No actual puzzle to solve here. It's just a dialog.
            return false;
        }

        /// <summary>
        /// Routes on the reference of the current statement. Other references, and an accepted
        /// name, fall through to the base handler, while the year prompt always returns its own
        /// reply.
        /// </summary>
        public override DialogStatement HandleUserTextInput(DialogSession dialog, string input) {
            if (dialog.Statements[dialog.CurrentIndex].Reference == "EnterName") {
                // A name is accepted only if it is at most 12 characters, not blank, and every
                // character is a letter or a space.
                bool isValid = input.Length <= 12 && input.Trim().Length > 0;
                // The length test uses the raw input, so leading and trailing spaces count toward
                // the 12: ' Al ' is 4 characters. char.IsLetter also accepts letters beyond A to
                // Z, such as accented ones.
                foreach (char c in input) {
                    if (c != ' ' && ! char.IsLetter(c)) isValid = false;
                }

                // A rejected name returns a new PlayerInput statement that carries the same
                // 'EnterName' reference, and PlayerName is left unchanged. An accepted name is
                // stored exactly as typed, spaces included.
                if (! isValid) {
                    NumInvalidNamesEntered++;
                    if (NumInvalidNamesEntered == 1) {
                        //This overrides the normal dialog flow to require a new input from the user
                        return new DialogStatement(Character.Receptionist, DialogResponseType.PlayerInput, "EnterName",
                            "Well, that is an interesting name for sure. I'm so sorry, hun, but it's just not going to work. Lord bless those boys down in IT, but sometimes they understand computers better than people. You'll need a name with 12 or less characters and only letters or spaces.");
                    } else {
                        return new DialogStatement(Character.Receptionist, DialogResponseType.PlayerInput, "EnterName",
                            "I am sorry about this, but the rules are the rules - especially here. Your name has to have only letters and space characters and can't be longer than 12 characters.");
                    }
                }
                //Otherwise it was a valid name, so we can continue.
                GameData.GetInstance().PlayerName = input;
            } else if (dialog.Statements[dialog.CurrentIndex].Reference == "EnterYear") {
                //This bit requires a little logic to tailor the response to the input
                DialogStatement generatedResponse = new DialogStatement(Character.NewEmployee1, DialogResponseType.ClickAdvance, null, String.Empty);
                // year stays 0 if parsing fails. The reply is spoken by NewEmployee1 and starts
                // with empty text, which one of the branches below fills in.
                int year = 0;
                bool success = int.TryParse(input, out year);
                if (success) {
                    // Only years 1972 through 1992 inclusive reach the trivia lookup; earlier and
                    // later years get fixed replies.
                    if (year < 1972) {
                        generatedResponse.Text = String.Format("Oh, I only memorized 20 years back so far. I have this book on names and that's all it has in it. Sorry.");
                    } else if (year > 1992) {
                        generatedResponse.Text = String.Format("Yeah, it's not really possible for me to memorize things from the future. I'm going to keep at it though, so don't you worry about that.");
                    } else {
                        // rand.Next(95) yields 0 to 94, so extraRank runs from 4 to 98 and is
                        // shown one higher, as #5 to #99; for example, extraRank 4 reads index 4
                        // and is reported as #5. Index 0 of each list is reported as the top name.
                        // The lookup needs BabyNames to hold every year in the range, with at
                        // least 99 names in each list.
                        Random rand = new Random();
                        int extraRank = rand.Next(95) + 4;
                        TriviaData d = GameData.GetInstance().Trivia;
                        string topBoyName = d.BabyNames[year].BoyNames[0];
                        string topGirlName = d.BabyNames[year].GirlNames[0];
                        string extraBoyName = d.BabyNames[year].BoyNames[extraRank];
                        string extraGirlName = d.BabyNames[year].GirlNames[extraRank];
                        generatedResponse.Text = String.Format("Yeah, so the top boy and girl names for {0} are {1} and {2}. And just for fun names #{3} are... thinking... yes, {4} and {5}.",
                            year, topBoyName, topGirlName, extraRank + 1, extraBoyName, extraGirlName);
                    }
                } else {
                    Random rand = new Random();
                    year = rand.Next(19) + 1972;
                    // The unparsed input is echoed back, in quotes, inside the reply.
                    generatedResponse.Text = String.Format("I'm not really sure what kind of year '{0}' is, but if you don't want to hear about the names, I guess I understand.", input);
                }
                // Both year branches end here, so the year prompt never reaches the base handler.
                return generatedResponse;
            }

            return base.HandleUserTextInput(dialog, input);
        }

        public override DialogStatement GetGeneratedDialog(DialogSession dialog) {
            // The CurrentIndex >= 0 test keeps a negative index from being used to read
            // Statements. The flag makes the reaction a one-time replacement, after which the base
            // behaviour applies even at this statement.
            if (!HasReactedToName && dialog.CurrentIndex >= 0 && dialog.Statements[dialog.CurrentIndex].Reference == "ReactToName") {
                HasReactedToName = true;
                return GenerateReactionToName();
            }
            // Default behaviour
            return base.GetGeneratedDialog(dialog);
        }

        private void InitializeLevelData() {

            ID = "GAME_INTRO";
            Name = "Game Intro";
            // No start grids are created for this level; IsDialogOnly is set instead.
            IsDialogOnly = true;
            //Goal and Cycle not needed for this level

            CreateIntroDialog();
        }



        private void CreateIntroDialog() {
            IntroDialog = new DialogSession();

            IntroDialog.Statements.Add(new DialogStatement(Character.Receptionist, DialogResponseType.ClickAdvance, null,
                "Well hello there. It's so nice to meet you. Welcome to Crystal Clear Communications. You must be here for the New Employee Orientation. That's just so exciting."));
            IntroDialog.Statements.Add(new DialogStatement(Character.Receptionist, DialogResponseType.PlayerInput, "EnterName",   //This statement has to collect user input, so it's reference will be the key that we handle it by
                "I'm Betsy, by the way. As in 'Heaven's to'. Isn't that funny? I work at reception and just generally help out everywhere I can. And what's your first name, dear?"));

            IntroDialog.Statements.Add(new DialogStatement(Character.Receptionist, DialogResponseType.ClickAdvance, "ReactToName",   //The tag here tells us this reaction is going to need to be generated after the name is known.
                "{PlayerName}... {PlayerName}... Ah yes, there you are. I'll just check you right off this here list."));

            IntroDialog.Statements.Add(new DialogStatement(Character.NewEmployee1, DialogResponseType.ClickAdvance, null,
                "Now take my name, {SpeakerName}. It turns out that {SpeakerName} was the 100th most popular baby boy name when I was born in 1973? 100th exactly. Isn't that rad?"));
            // The 'EnterYear' reference must match the literal compared in HandleUserTextInput for
            // the year reply to be built.
            IntroDialog.Statements.Add(new DialogStatement(Character.NewEmployee1, DialogResponseType.PlayerInput, "EnterYear",
                "I know. I know. It's so cool that I memorized the top baby names for the past 20 years; from 1973 until now. No really! Test me. Pick a year between 1973 and 1992."));

            IntroDialog.Statements.Add(new DialogStatement(Character.NewEmployee2, DialogResponseType.ClickAdvance, null,
                "Oh, don't mind him. {NPC:NE1} is a bit quirky, but he's harmless. We interned here together last year. I'm {SpeakerName}. We're both here for the orientation today just like you."));
            IntroDialog.Statements.Add(new DialogStatement(Character.Receptionist, DialogResponseType.ClickAdvance, null,
                "All right, everyone. It's time to get started. Please follow me and I'll show you to your room and introduce you to your orientation instructor today, {NPC:INS}."));
            IntroDialog.Statements.Add(new DialogStatement(Character.Instructor, DialogResponseType.ClickAdvance, null,
                "Come right in. Grab a manual and have a seat. There are so many exciting things to learn here today, and I'm very excited to be a part of that journey with you."));

            IntroDialog.Statements.Add(new DialogStatement(Character.Instructor, DialogResponseType.ClickAdvance, null,
                "Before any of that, though, we like to start each orientation with a fun little exercise! And in order to do that we need to get you aquainted with your brand new computer."));
            IntroDialog.Statements.Add(new DialogStatement(Character.Instructor, DialogResponseType.ClickAdvance, null,
                "At your desk is one of the latest and greatest Valentia computers from Orange Computers. Isn't it just amazing?"));
            // The scene closes on a Wait statement with its own reference rather than on a
            // PlayerInput prompt.
            IntroDialog.Statements.Add(new DialogStatement(Character.Instructor, DialogResponseType.Wait, "ShowOrientationLevelSelect",
                "All of the exercises for your Orientation are shown in the upper right Window. Go ahead and select the first one now. Then click on one of the 'Create' buttons along the bottom-right of your screen."));

        }

        /// <summary>
        /// Scans every year in the trivia for the player's name in both the boy and girl lists,
        /// ignoring case. numBoy and numGirl count matches, and years collects the matching years.
        /// rankBest and rankBestGirl keep the lowest 1-based rank seen, starting from 100.
        /// </summary>
        private DialogStatement GenerateReactionToName() {
            DialogStatement ds = new DialogStatement(Character.NewEmployee1, DialogResponseType.ClickAdvance, null, null);
            string playerName = GameData.GetInstance().PlayerName;
            TriviaData d = GameData.GetInstance().Trivia;
            int numBoy = 0;
            int numGirl = 0;
            List<int> years = new List<int>();
            int rankBest = 100;
            int rankBestGirl = 100;
            foreach (int year in d.BabyNames.Keys) {
                // rank is incremented before the comparison, so the first name in a list has rank
                // 1.
                int rank = 0;
                foreach (string boyName in d.BabyNames[year].BoyNames) {
                    rank++;
                    if (String.Equals(playerName, boyName, StringComparison.OrdinalIgnoreCase)) {
                        numBoy++;
                        years.Add(year);
                        if (rank < rankBest) rankBest = rank;
                    }
                }
                rank = 0;
                foreach (string girlName in d.BabyNames[year].GirlNames) {
                    rank++;
                    if (String.Equals(playerName, girlName, StringComparison.OrdinalIgnoreCase)) {
                        numGirl++;
                        // A year already added from the boy list is not added again from the girl
                        // list.
                        if (!years.Contains(year)) years.Add(year);
                        if (rank < rankBestGirl) rankBestGirl = rank;
                    }
                }
            }

            // Branch order sets priority: no match comes first, then a name found in both lists
            // regardless of counts, then repeated boy-only or girl-only matches with their best
            // rank, then a single match. For example, boy-list matches in two years at ranks 12
            // and 8 give numBoy 2 and report #8.
            if (numBoy + numGirl == 0) {
                ds.Text = String.Format("Oh, what an interesting name: {0}. Did you know that in the past twenty years that name never made the top 100 names, like ever?", playerName);
                return ds;
            } else if (numBoy > 0 && numGirl > 0) {
                ds.Text = String.Format("Cool name, {0}. {0} is one of the few names that makes the top baby names for both boys and girls. Isn't that interesting?", playerName);
                return ds;
            } else if (numBoy > 1) {
                ds.Text = String.Format("Hi there, {0}. I bet you didn't know this, but {0} has appeared in the top 100 names for baby boys {1} times in the past 20 years. As high as #{2}.", playerName, numBoy, rankBest);
                return ds;
            } else if (numGirl > 1) {
                ds.Text = String.Format("Hi there, {0}. I bet you didn't know this, but {0} has appeared in the top 100 names for baby girls {1} times in the past 20 years. As high as #{2}.", playerName, numGirl, rankBestGirl);
                return ds;
            } else if (numBoy == 1 || numGirl == 1) {
                // With exactly one match, years holds a single entry, so years[0] is the year of
                // that match.
                ds.Text = String.Format("Oh oh, {0}. I love that name. Not many names make the top 100 baby names list exactly once in the past 20 years, but yours did in {1}.", playerName, years[0]);
                return ds;
            }
            // The branches above cover every combination of non-negative counts, so this line is
            // not reached.
            throw new Exception("Should not be able to reach here");
        }

    }
}
