/*
 * Splits rule text into typed RuleToken values for the rule parser, consuming a StringBuilder copy
 * of the source from the front. Each read skips leading whitespace, then tries token categories in
 * a fixed order: comparison operators, actions, logical operators, conditions, grid occupants,
 * directions, colors, and finally any single character. Matching is case-insensitive and by prefix
 * only, with no check that a word has ended, so the category order and the order of checks within
 * each category decide what a word becomes. Peeking runs the same code but restores the source.
 * Reading removes the matched text and advances CurrentIndex by everything consumed, whitespace
 * included.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MINELIX.LanguageArts.GridModel;
using MINELIX.LanguageArts.RuleModel;

namespace MINELIX.LanguageArts {

    /// <summary>
    /// Tokenizer for parsing rule text.
    /// </summary>
    public class RuleTokenizer {

        /// <summary>
        /// OriginalSource keeps the untouched text, while Source is the working copy that shrinks
        /// as tokens are read.
        /// </summary>
        public RuleTokenizer(string sourceString) {
            this.OriginalSource = sourceString;
            this.Source = new StringBuilder(sourceString);
        }

        public StringBuilder Source { get; set; }
        public string OriginalSource { get; set; }
        /// <summary>
        /// Counts characters consumed by reads, including skipped whitespace; Strip does not change
        /// it.
        /// </summary>
        public int CurrentIndex { get; set; }

        /// <summary>
        /// True only when the working copy is empty. Trailing whitespace still counts as remaining
        /// text here, although a read would skip it and return EndOfLine.
        /// </summary>
        public bool IsAtEndOfSource {
            get {
                return this.Source.Length == 0;
            }
        }

        /// <summary>
        /// Returns the same token the next ReadNextToken would, leaving Source and CurrentIndex as
        /// they were.
        /// </summary>
        public RuleToken PeekNextToken() {
            return this.ReadOrPeekNextToken(true);
        }

        public RuleToken ReadNextToken() {
            return this.ReadOrPeekNextToken(false);
        }

        /// <summary>
        /// Looks at the raw first character without skipping whitespace; returns false when nothing
        /// remains.
        /// </summary>
        public bool IsNextWhitespaceOrCloseParen() {
            if (this.IsAtEndOfSource) {
                return false;
            }
            var front = this.Source[0];
            return front == ')' || char.IsWhiteSpace(front);
        }

        /// <summary>
        /// Returns the number of leading whitespace characters, which is the whole length when the
        /// rest is all whitespace; nothing is removed.
        /// </summary>
        public int CountOpeningWhitespaceCharacters() {
            int count;
            for (count = 0; count < this.Source.Length; count++) {
                if (!char.IsWhiteSpace(this.Source[count])) {
                    break;
                }
            }
            return count;
        }

        /// <summary>
        /// Returns the text up to, but not including, the first whitespace or ')' without consuming
        /// it. The result is empty when the source is empty or starts with one of those characters.
        /// </summary>
        public string PeekNextFullWord() {
            var idx = 0;
            for (; idx < this.Source.Length; idx++) {
                if (char.IsWhiteSpace(this.Source[idx]) || this.Source[idx] == ')' || this.Source[idx] == ')') {
                    break; // success
                }
            }
            return this.Source.ToString().Substring(0, idx);
        }

        /// <summary>
        /// Unlike StartsWith below, this uses string.StartsWith, which is case-sensitive; it
        /// consumes nothing.
        /// </summary>
        public bool IsNextMatch(string match) {
            if (this.Source.Length < match.Length) {
                return false;
            }
            return this.Source.ToString().StartsWith(match);
        }

        /// <summary>
        /// Drops up to characterCount characters from the front. It clears the source when asked
        /// for as many or more than remain, instead of throwing as Remove does, and leaves
        /// CurrentIndex unchanged.
        /// </summary>
        public void Strip(int characterCount) {
            if (this.Source.Length <= characterCount) {
                this.Source.Remove(0, this.Source.Length);
            } else {
                this.Source.Remove(0, characterCount);
            }
        }

        /// <summary>
        /// Whitespace is removed first so the matchers see the token at index 0; FixWhitespace then
        /// puts it back when peeking or counts it into CurrentIndex when reading. Example: reading
        /// Source "  MOVE X" gives Action MOVE, leaves " X" and adds 2 + 4 = 6 to CurrentIndex.
        /// Peeking gives the same token and leaves "  MOVE X".
        /// </summary>
        private RuleToken ReadOrPeekNextToken(bool isPeeking) {
            var whiteSpaceBuff = new StringBuilder();

            // Consume all white space and place in buffer so it can be restored
            while (this.Source.Length > 0 && char.IsWhiteSpace(this.Source[0])) {
                whiteSpaceBuff.Append(this.Source[0]);
                this.Source.Remove(0, 1); // advance the read on the string
            }

            // Nothing but whitespace remained, so the result is an EndOfLine token with empty
            // text.
            if (this.IsAtEndOfSource) {
                this.FixWhitespace(whiteSpaceBuff, isPeeking);
                return new RuleToken(RuleTokenType.EndOfLine, String.Empty);
            }

            RuleToken token = null;

            // Each Read*Token returns null when its category does not match the front of the
            // source, and the next category is tried.
            token = this.ReadOperatorToken(isPeeking);
            if (token != null) {
                this.FixWhitespace(whiteSpaceBuff, isPeeking);
                return token;
            }

            // Operators are symbols, so a word starting with an action keyword is always read as
            // an action, ahead of conditions, occupants, directions and colors.
            token = this.ReadActionToken(isPeeking);
            if (token != null) {
                this.FixWhitespace(whiteSpaceBuff, isPeeking);
                return token;
            }

            token = this.ReadLogicalOperatorToken(isPeeking);
            if (token != null) {
                this.FixWhitespace(whiteSpaceBuff, isPeeking);
                return token;
            }

            token = this.ReadConditionToken(isPeeking);
            if (token != null) {
                this.FixWhitespace(whiteSpaceBuff, isPeeking);
                return token;
            }

            token = this.ReadGridOccupantToken(isPeeking);
            if (token != null) {
                this.FixWhitespace(whiteSpaceBuff, isPeeking);
                return token;
            }

            token = this.ReadDirectionToken(isPeeking);
            if (token != null) {
                this.FixWhitespace(whiteSpaceBuff, isPeeking);
                return token;
            }

            token = this.ReadColorToken(isPeeking);
            if (token != null) {
                this.FixWhitespace(whiteSpaceBuff, isPeeking);
                return token;
            }

            // No keyword matched, so a single raw character such as '(' or a digit becomes a
            // Character token, and only that character is consumed.
            token = new RuleToken(RuleTokenType.Character, this.Source[0].ToString());
            if (!isPeeking) {
                this.Remove(1);
            }
            this.FixWhitespace(whiteSpaceBuff, isPeeking);
            return token;
        }

        /// <summary>
        /// Puts the skipped whitespace back at the front when peeking, or adds its length to
        /// CurrentIndex when reading, so the two modes differ only in what they consume.
        /// </summary>
        private void FixWhitespace(StringBuilder whiteSpaceBuff, bool isPeeking) {
            if (whiteSpaceBuff.Length > 0) {
                if (isPeeking) {
                    this.Source.Insert(0, whiteSpaceBuff.ToString());
                } else {
                    this.CurrentIndex += whiteSpaceBuff.Length;
                }
            }
        }

        /// <summary>
        /// Unlike Strip, throws when asked to remove more than remains, and advances CurrentIndex
        /// by the removed count.
        /// </summary>
        private void Remove(int charactersToRemove) {
            if (this.Source.Length < charactersToRemove) {
                throw new ArgumentException("Remaining parse string had fewer characters than requested for removal");
            }
            this.Source.Remove(0, charactersToRemove);
            this.CurrentIndex += charactersToRemove;
        }

        /// <summary>
        /// SUBTRACT is checked before SUB so the long form is consumed whole, and both produce the
        /// value SUB. Example: "SUBTRACT 1" yields Action SUB and leaves " 1". Token values are the
        /// fixed uppercase strings, whatever the case of the source.
        /// </summary>
        private RuleToken ReadActionToken(bool isPeeking) {
            if (this.StartsWith("MOVE")) {
                if (!isPeeking) {
                    this.Remove("MOVE".Length);
                }
                return new RuleToken(RuleTokenType.Action, "MOVE");
            } else if (this.StartsWith("SKIP")) {
                if (!isPeeking) {
                    this.Remove("SKIP".Length);
                }
                return new RuleToken(RuleTokenType.Action, "SKIP");
            } else if (this.StartsWith("PASS")) {
                if (!isPeeking) {
                    this.Remove("PASS".Length);
                }
                return new RuleToken(RuleTokenType.Action, "PASS");
            } else if (this.StartsWith("ADD")) {
                if (!isPeeking) {
                    this.Remove("ADD".Length);
                }
                return new RuleToken(RuleTokenType.Action, "ADD");
            } else if (this.StartsWith("SUBTRACT")) {
                if (!isPeeking) {
                    this.Remove("SUBTRACT".Length);
                }
                return new RuleToken(RuleTokenType.Action, "SUB");
            } else if (this.StartsWith("SUB")) {
                if (!isPeeking) {
                    this.Remove("SUB".Length);
                }
                return new RuleToken(RuleTokenType.Action, "SUB");
            } else if (this.StartsWith("COLOR")) {
                if (!isPeeking) {
                    this.Remove("COLOR".Length);
                }
                return new RuleToken(RuleTokenType.Action, "COLOR");
            }
            return null;
        }

        /// <summary>
        /// Full names are tried for every color before any short code, so a name wins over a code
        /// that is its prefix. Either way, the token value is the color's Name.
        /// </summary>
        public RuleToken ReadColorToken(bool isPeeking) {
            foreach (var enumValue in GridCellColor.AllColors) {
                if (this.StartsWith(enumValue.Name)) {
                    if (!isPeeking) {
                        this.Remove(enumValue.Name.Length);
                    }
                    return new RuleToken(RuleTokenType.Color, enumValue.Name);
                }
            }
            foreach (var enumValue in GridCellColor.AllColors) {
                if (this.StartsWith(enumValue.Code)) {
                    if (!isPeeking) {
                        this.Remove(enumValue.Code.Length);
                    }
                    return new RuleToken(RuleTokenType.Color, enumValue.Name);
                }
            }

            return null;
        }

        /// <summary>
        /// AND and OR become LogicalBinary tokens; NOT becomes a LogicalUnary token.
        /// </summary>
        private RuleToken ReadLogicalOperatorToken(bool isPeeking) {
            if (this.StartsWith("AND")) {
                if (!isPeeking) {
                    this.Remove("AND".Length);
                }
                return new RuleToken(RuleTokenType.LogicalBinary, "AND");
            } else if (this.StartsWith("OR")) {
                if (!isPeeking) {
                    this.Remove("OR".Length);
                }
                return new RuleToken(RuleTokenType.LogicalBinary, "OR");
            } else if (this.StartsWith("NOT")) {
                if (!isPeeking) {
                    this.Remove("NOT".Length);
                }
                return new RuleToken(RuleTokenType.LogicalUnary, "NOT");
            }
            return null;
        }

        /// <summary>
        /// CHARACTER is tried before CHAR so the long form is consumed whole, and both produce
        /// CHARACTER. EMPTY and BLANK remain distinct values.
        /// </summary>
        private RuleToken ReadGridOccupantToken(bool isPeeking) {
            if (this.StartsWith("WALL")) {
                if (!isPeeking) {
                    this.Remove("WALL".Length);
                }
                return new RuleToken(RuleTokenType.GridOccupant, "WALL");
            } else if (this.StartsWith("CHARACTER")) {
                if (!isPeeking) {
                    this.Remove("CHARACTER".Length);
                }
                return new RuleToken(RuleTokenType.GridOccupant, "CHARACTER");
            } else if (this.StartsWith("CHAR")) {
                if (!isPeeking) {
                    this.Remove("CHAR".Length);
                }
                return new RuleToken(RuleTokenType.GridOccupant, "CHARACTER");
            } else if (this.StartsWith("NUMBER")) {
                if (!isPeeking) {
                    this.Remove("NUMBER".Length);
                }
                return new RuleToken(RuleTokenType.GridOccupant, "NUMBER");
            } else if (this.StartsWith("LETTER")) {
                if (!isPeeking) {
                    this.Remove("LETTER".Length);
                }
                return new RuleToken(RuleTokenType.GridOccupant, "LETTER");
            } else if (this.StartsWith("EMPTY")) {
                if (!isPeeking) {
                    this.Remove("EMPTY".Length);
                }
                return new RuleToken(RuleTokenType.GridOccupant, "EMPTY");
            } else if (this.StartsWith("BLANK")) {
                if (!isPeeking) {
                    this.Remove("BLANK".Length);
                }
                return new RuleToken(RuleTokenType.GridOccupant, "BLANK");
            } else if (this.StartsWith("TRASH")) {
                if (!isPeeking) {
                    this.Remove("TRASH".Length);
                }
                return new RuleToken(RuleTokenType.GridOccupant, "TRASH");
            } else if (this.StartsWith("SYMBOL")) {
                if (!isPeeking) {
                    this.Remove("SYMBOL".Length);
                }
                return new RuleToken(RuleTokenType.GridOccupant, "SYMBOL");
            }
            return null;
        }

        private RuleToken ReadConditionToken(bool isPeeking) {
            if (this.StartsWith("ALWAYS")) {
                if (!isPeeking) {
                    this.Remove("ALWAYS".Length);
                }
                return new RuleToken(RuleTokenType.Condition, "ALWAYS");
            } else if (this.StartsWith("NEVER")) {
                if (!isPeeking) {
                    this.Remove("NEVER".Length);
                }
                return new RuleToken(RuleTokenType.Condition, "NEVER");
            } else if (this.StartsWith("IF")) {
                if (!isPeeking) {
                    this.Remove("IF".Length);
                }
                return new RuleToken(RuleTokenType.Condition, "IF");
            }
            return null;
        }

        /// <summary>
        /// Two-character operators are tested before their one-character prefixes; otherwise
        /// "&lt;=" would be read as "&lt;" followed by a separate "=".
        /// </summary>
        private RuleToken ReadOperatorToken(bool isPeeking) {
            if (this.StartsWith("<=")) {
                if (!isPeeking) {
                    this.Remove("<=".Length);
                }
                return new RuleToken(RuleTokenType.ComparisonOperator, "<=");
            } else if (this.StartsWith(">=")) {
                if (!isPeeking) {
                    this.Remove(">=".Length);
                }
                return new RuleToken(RuleTokenType.ComparisonOperator, ">=");
            } else if (this.StartsWith("<")) {
                if (!isPeeking) {
                    this.Remove("<".Length);
                }
                return new RuleToken(RuleTokenType.ComparisonOperator, "<");
            } else if (this.StartsWith(">")) {
                if (!isPeeking) {
                    this.Remove(">".Length);
                }
                return new RuleToken(RuleTokenType.ComparisonOperator, ">");
            } else if (this.StartsWith("=")) {
                if (!isPeeking) {
                    this.Remove("=".Length);
                }
                return new RuleToken(RuleTokenType.ComparisonOperator, "=");
            }
            return null;
        }

        /// <summary>
        /// Tries every direction except Up and Down first, then Up, then Down, so any other
        /// direction whose text matches at the front wins over those two.
        /// </summary>
        private RuleToken ReadDirectionToken(bool isPeeking) {
            RuleToken token = null;
            // Prefer directions, if given a choice
            foreach (var item in GridDirection.AllDirections) {
                if (item == GridDirection.Up || item == GridDirection.Down) {
                    // Don't allow these to be discovered
                    continue;
                }
                token = this.ReadDirectionToken(item, isPeeking);
                if (token != null) {
                    return token;
                }
            }
            // Finally, we will parse up or down as opposed to vertical
            token = this.ReadDirectionToken(GridDirection.Up, isPeeking);
            if (token != null) {
                return token;
            }
            return this.ReadDirectionToken(GridDirection.Down, isPeeking);
        }

        /// <summary>
        /// Tries the direction's Code, then its ToString text, then that text with hyphens removed.
        /// Every form yields a token carrying Code, so callers see one spelling per direction.
        /// </summary>
        private RuleToken ReadDirectionToken(GridDirection direction, bool isPeeking) {
            if (this.StartsWith(direction.Code)) {
                if (!isPeeking) {
                    this.Remove(direction.Code.Length);
                }
                return new RuleToken(RuleTokenType.Direction, direction.Code);
            } else if (this.StartsWith(direction.ToString())) {
                if (!isPeeking) {
                    this.Remove(direction.ToString().Length);
                }
                return new RuleToken(RuleTokenType.Direction, direction.Code);
            } else if (direction.ToString().Contains("-")) {
                // Check for variant when not hyphenated
                var variant = direction.ToString().Replace("-", string.Empty);
                if (this.StartsWith(variant)) {
                    if (!isPeeking) {
                        this.Remove(variant.Length);
                    }
                    return new RuleToken(RuleTokenType.Direction, direction.Code);
                }
            }
            return null;
        }

        /// <summary>
        /// Test if the source starts with the provided characters.
        /// (This method is case insensitive.)
        /// </summary>
        /// <returns>True if the source begins with the comparison text.
        /// False if anything else</returns>
        public bool StartsWith(string comparison) {
            // Throws for a null Source or a null comparison; a comparison longer than the
            // remaining source simply returns false.
            if (this.Source == null) {
                throw new NullReferenceException("Source");
            }
            if (comparison == null) {
                throw new ArgumentNullException("comparison");
            }
            if (this.Source.Length < comparison.Length) {
                return false;
            }

            // Do a character-by-character case insensitive comparison
            for (int idx = 0; idx < comparison.Length; idx++) {
                // Lowering both sides with ToLowerInvariant makes move, Move and MOVE all match
                // MOVE, independent of the current culture.
                if (Char.ToLowerInvariant(comparison[idx]) != Char.ToLowerInvariant(this.Source[idx])) {
                    return false;
                }
            }
            return true;
        }
    }

}
