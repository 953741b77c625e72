/*
 * On each click, sends the first character of this button's child label to the calculator window.
 * That character is read once in Awake, so a later change to the label has no effect.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MINELIX.LanguageArts.Scripts
{
    public class CalculatorButtonScript : MonoBehaviour, IPointerClickHandler
    {
        private char SymbolToSend { get; set; }
        public CalculatorWindowScript calculatorWindow;

        void Awake()
        {
            // The SymbolToSend is a copy of the text on this button
            this.SymbolToSend = this.transform.GetChild(0).GetComponent<Text>().text[0];
        }

        public void OnPointerClick(PointerEventData ev)
        {
            this.calculatorWindow.ButtonClick(this.SymbolToSend);
        }
    }
}
