/*
 * Defines the fixed cast of speakers as static instances; the private constructor means no others
 * can be created, and FindCharacterByID maps a stored ID string back to its instance.
 */
using UnityEngine;

namespace MINELIX.LanguageArts.GameModel
{
    public class Character
    {
        #region Characters
        public static Character Player = new Character("PC", "TBD", true);
        public static Character Receptionist = new Character("REC", "Betsy", false);
        public static Character NewEmployee1 = new Character("NE1", "Lawrence", false);
        public static Character NewEmployee2 = new Character("NE2", "Anne", false);
        public static Character Instructor = new Character("INS", "Phil", false);
        public static Character Manager = new Character("BOS", "Scott", false);
        public static Character President = new Character("CEO", "Evan", false);
        public static Character Computer = new Character("CPU", "Language Arts", false);
        public static Character Error = new Character("ERR", "Language Arts", false);
        public static Character Objective = new Character("OBJ", "Business Objective", false);
        public static Character Commendation = new Character("COM", "Commendataion", false);

        /// <summary>
        /// Player is left out here and checked separately in FindCharacterByID. Computer and Error
        /// share a display name, so only their IDs tell them apart.
        /// </summary>
        public static Character[] AllNpcs = { Receptionist, NewEmployee1, NewEmployee2, Instructor, Manager, President, Computer, Error, Objective, Commendation };

        #endregion

        public static Character FindCharacterByID(string id)
        {
            // Checks Player first, then AllNpcs in order, returning the first ID match by string
            // equality; an ID matching none throws ArgumentException whose message is the literal
            // text id, not the value searched for.
            if(id == Character.Player.ID) {
                return Player;
            }

            foreach (Character c in AllNpcs) {
                if(c.ID == id) {
                    return c;
                }
            }

            throw new System.ArgumentException("id");
        }

        private Character(string id, string displayName, bool isPlayerCharacter)
        {
            this.ID = id;
            this.DisplayName = displayName;
            this.IsPlayerCharacter = isPlayerCharacter;
        }

        public string DisplayName { get; set; }
        public string ID { get; set; }
        public bool IsPlayerCharacter { get; set; }
    }
}
