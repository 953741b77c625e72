/*
 * Implements a one-line calculator driven by one character per key. Digits build CurrentNumber
 * from its displayed string. An operator or '=' folds CurrentNumber and PreviousNumber together
 * using the pending operator and moves the result into PreviousNumber; the display keeps showing
 * that result until the next digit. PadZeros and IsDecimalPressed hold typed trailing zeros that
 * the decimal value itself cannot represent.
 */
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace MINELIX.LanguageArts.Scripts
{
    public class CalculatorWindowScript : MonoBehaviour
    {
        public Text displayText;

        /// <summary>
        /// The left operand, or the last result after an operator or '='.
        /// </summary>
        private decimal PreviousNumber { get; set; }
        private decimal CurrentNumber { get; set; }
        private char PreviousOperator { get; set; }
        private bool IsDecimalPressed { get; set; }
        /// <summary>
        /// Set by '=' and cleared by digits, '±', 'C' and '.'. While it is set, an operator or '±'
        /// works on the result held in PreviousNumber.
        /// </summary>
        private bool IsEqualsLastPressed { get; set; }
        /// <summary>
        /// Counts zeros typed after the point that the value has not absorbed. For example, typing
        /// 1 . 0 0 gives CurrentNumber 1 and PadZeros 2, shown as 1.00.
        /// </summary>
        private int PadZeros { get; set; }

        public CalculatorWindowScript() : base()
        {
            // '0' means no operation is pending; ApplyPreviousOperator then leaves CurrentNumber
            // unchanged.
            this.PreviousOperator = '0';
            this.IsDecimalPressed = false;
            this.IsEqualsLastPressed = false;
            this.PadZeros = 0;
        }

        void UpdateDisplay()
        {
            this.displayText.text = this.GetCurrentNumberString();
        }

        void ResetCurrentNumber()
        {
            this.CurrentNumber = 0M;
            this.PadZeros = 0;
            this.IsDecimalPressed = false;
        }

        /// <summary>
        /// Combines PreviousNumber (left) and CurrentNumber (right) into CurrentNumber using the
        /// pending operator. Returns true only when decimal arithmetic failed, after clearing all
        /// state and showing Error. Returns false both on success and when no operator is pending.
        /// </summary>
        bool ApplyPreviousOperator()
        {
            try
            {
                switch (this.PreviousOperator)
                {
                    case '+':
                        this.CurrentNumber += this.PreviousNumber;
                        break;

                    case '-':
                        // Subtraction and division take PreviousNumber as the left operand. For
                        // example, 8 - 3 has PreviousNumber 8 and CurrentNumber 3, giving 5.
                        this.CurrentNumber = this.PreviousNumber - this.CurrentNumber;
                        break;

                    case '*':
                        this.CurrentNumber *= this.PreviousNumber;
                        break;

                    case '/':
                        this.CurrentNumber = this.PreviousNumber / this.CurrentNumber;
                        break;

                    default:
                        return false;
                }
            }
            catch (OverflowException)
            {
                // Overflow, and likewise division by zero below, clears everything as 'C' does but
                // leaves Error on screen instead of 0.
                this.PreviousNumber = 0;
                this.ResetCurrentNumber();
                this.PreviousOperator = '0';
                this.displayText.text = "Error";
                return true;
            }
            catch (DivideByZeroException)
            {
                this.PreviousNumber = 0;
                this.ResetCurrentNumber();
                this.PreviousOperator = '0';
                this.displayText.text = "Error";
                return true;
            }

            return false;
        }

        /// <summary>
        /// Formats CurrentNumber with 11 fixed decimals, then strips trailing zeros and a bare
        /// point; for example, 2.5 becomes 2.50000000000 and then 2.5. Pending zeros are then added
        /// back. A result of 12 or more characters falls back to 11 significant digits.
        /// </summary>
        string GetCurrentNumberString()
        {
            string result = this.CurrentNumber.ToString("F11", CultureInfo.InvariantCulture);
            while (result.Contains(".") && result.EndsWith("0"))
            {
                result = result.Substring(0, result.Length - 1);
            }

            if (result.EndsWith("."))
            {
                result = result.Substring(0, result.Length - 1);
            }

            // A padded result returns before the length check below, so it is never shortened.
            if (this.PadZeros > 0)
            {
                // If we are pending addition zeros (as in the decimal key was pressed, then zero keys), we need to add those things back in.
                StringBuilder builder = new StringBuilder(result);
                // The point is added when the value is a whole number; for example, after typing 3
                // . 0, the value 3 is shown as 3.0.
                if (!builder.ToString().Contains("."))
                {
                    builder.Append('.');
                }

                for (int i = 0; i < this.PadZeros; i++)
                {
                    builder.Append('0');
                }

                return builder.ToString();
            }

            if (result.Length >= 12)
            {
                return this.CurrentNumber.ToString("G11", CultureInfo.InvariantCulture);
            }

            return result;
        }

        /// <summary>
        /// Handles one key: a digit, '±', 'C', one of the four operators, '=' or '.'. Any other
        /// character is ignored.
        /// </summary>
        internal void ButtonClick(char symbol)
        {
            if (char.IsDigit(symbol))
            {
                decimal digit = symbol - '0';
                string currentNumberString = this.GetCurrentNumberString();

                // The limit counts the whole shown string, including sign, point and pending
                // zeros.
                if (currentNumberString.Length >= 10)
                {
                    // if the display would overflow, don't add anything.
                    return;
                }

                if (this.IsDecimalPressed && symbol == '0')
                {
                    // keep track of extra zeroes after the decimal in case a non zero number appears...
                    this.PadZeros++;
                }
                else if (this.IsDecimalPressed && !currentNumberString.Contains("."))
                {
                    // Reached after '.' on a whole number with no pending zeros. The digit becomes
                    // the first decimal place and takes the number's sign, so typing -3 then . 5
                    // gives -3.5.
                    this.CurrentNumber += (this.CurrentNumber < 0 ? -digit : digit) / 10;
                    this.PadZeros = 0;
                }
                else
                {
                    // Otherwise the digit is appended to the shown text and parsed back, which
                    // keeps pending zeros and existing decimals; for example, 1.00 then 5 gives
                    // 1.005. After a reset the shown text is 0, so 7 becomes 07, which parses as
                    // 7.
                    this.CurrentNumber = decimal.Parse(currentNumberString + symbol, CultureInfo.InvariantCulture);
                    this.PadZeros = 0;
                }

                this.UpdateDisplay();
                this.IsEqualsLastPressed = false;
                return;
            }

            if (symbol == '±') // note this is not the keyboard - symbol
            {
                // After '=', the result has moved to PreviousNumber, so it is brought back to be
                // negated.
                if (this.IsEqualsLastPressed)
                {
                    this.CurrentNumber = this.PreviousNumber;
                    this.IsEqualsLastPressed = false;
                }
                this.CurrentNumber *= -1;
                this.UpdateDisplay();
                return;
            }

            if (symbol == 'C')
            {
                this.PreviousOperator = '0';
                this.PreviousNumber = 0;
                this.ResetCurrentNumber();
                this.UpdateDisplay();
                this.IsEqualsLastPressed = false;
                return;
            }

            if (symbol == '+' || symbol == '-' || symbol == '*' || symbol == '/')
            {
                if (this.IsEqualsLastPressed)
                {
                    // if the user has pressed equals last, then starting a new operation needs to 
                    // do what they expect and not apply anything...
                    this.PreviousOperator = symbol;
                    return;
                }

                // Applies the chain so far before storing the new operator, working left to right
                // with no precedence; for example, 2 + 3 * shows 5 and keeps it as the left
                // operand.
                bool result = this.ApplyPreviousOperator();
                if (result)
                {
                    // if the result operation resulted in an error, don't update anything 
                    return;
                }

                this.UpdateDisplay();
                // The result becomes the left operand and the entry is reset, so the display keeps
                // the result until the next digit.
                this.PreviousNumber = this.CurrentNumber;
                this.ResetCurrentNumber();

                this.PreviousOperator = symbol;
                return;
            }

            if (symbol == '=')
            {
                // When no operator is pending, the current entry itself becomes the result.
                bool result = this.ApplyPreviousOperator();
                if (result)
                {
                    // if the result operation resulted in an error, don't update anything 
                    return;
                }

                this.UpdateDisplay();

                // After '=', nothing is pending; the result stays in PreviousNumber so a following
                // operator continues from it.
                this.PreviousOperator = '0';
                this.PreviousNumber = this.CurrentNumber;
                this.ResetCurrentNumber();

                this.IsEqualsLastPressed = true;
                return;
            }

            if (symbol == '.')
            {
                // A second '.' changes nothing. The point appears only when a digit or pending
                // zero follows it.
                this.IsDecimalPressed = true;
                this.IsEqualsLastPressed = false;
            }
        }
    }
}
