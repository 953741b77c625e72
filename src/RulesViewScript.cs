/*
 * Unity component that shows the current RuleSet as one Text object per rule inside rulesPanel,
 * with the set's name in ruleHeaderText. The panel's last child is never touched, so rule lines
 * sit at child indexes 0 to count-1 in rule order. UpdateRulesDisplay rebuilds these lines, and
 * AnnotateDisplayRule rewrites one of them in place with a debug marker.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using MINELIX.LanguageArts.RuleModel;
using MINELIX.LanguageArts.GameModel;

namespace MINELIX.LanguageArts {
	public class RulesViewScript : MonoBehaviour {
		
		public GameObject rulesPanel;
		public Text ruleTextPrefab;
		public Text ruleHeaderText;
		
		public RulesViewScript () {
			Data = GameData.GetInstance();
		}
		
		
		internal RuleSet DisplayRuleSet { get; set; }
		
		public GameData Data { get; set; }
		
		
		internal void SetupCurrentLevelRules () {
			
			DisplayRuleSet = Data.CurrentLevel.GetUniversalRuleSet();
			UpdateRulesDisplay();
			
		}
		
		internal void ShowRulesUI() {
			
		}
		
		internal void HideRulesUI() {
			
		}
		
		internal void AnnotateDisplayRule(int ruleIndex, RulesAnnotation annotation) {
			var panel = rulesPanel.GetComponent<RectTransform>();
			// The bound is childCount - 1 because the last child is not a rule line.
			if (ruleIndex < 0 || ruleIndex >= (panel.childCount - 1))
				throw new System.ArgumentOutOfRangeException("ruleIndex");
			
			
			var ruleTextTransform = panel.GetChild(ruleIndex);
			var ruleTextComponent = ruleTextTransform.GetComponent<Text>();
			
			var rule = DisplayRuleSet.Rules[ruleIndex];
			ruleTextComponent.text = FormatRuleText(rule, ruleIndex+1, annotation);
			
		}

				
		internal void UpdateRulesDisplay() {
			
			var panel = rulesPanel.GetComponent<RectTransform>();
			
			// Kill the old rules
			var toDestroy = new List<GameObject>();
			// Stops before the last child, which stays in the panel.
			for (int i = 0; i < panel.childCount - 1; i++)
				toDestroy.Add(panel.GetChild(i).gameObject);
			
			foreach(var rd in toDestroy) {
				// Destroy only takes effect at the end of the frame. Detaching first keeps the old
				// lines out of childCount while the new lines are placed.
				rd.GetComponent<Transform>().SetParent(null);
				Destroy(rd);
			}
			
			if (DisplayRuleSet == null)
				return;
			
			ruleHeaderText.text = DisplayRuleSet.AppliesTo;
			
			for(int i = 0; i < DisplayRuleSet.Rules.Count; i++) {
				var r = DisplayRuleSet.Rules[i];
				
				var ruleText = Instantiate<Text>(ruleTextPrefab, panel);
				// Instantiate appends the line as the last child, so moving it to childCount - 2
				// puts it just before the kept child and keeps the rules in order.
				ruleText.GetComponent<RectTransform>().SetSiblingIndex(panel.childCount - 2);
								
				ruleText.text = FormatRuleText(r, i+1, RulesAnnotation.None);
			}
			
						
		}
		
		
		private string FormatRuleText (Rule rule, int displayIndex, RulesAnnotation annotation) {
			
			// Numbers below 10 get a leading space, so 7 and 12 line up as " 7" and "12".
			var spacedDisplayIndex = (displayIndex < 10 ? " " : string.Empty) + displayIndex.ToString();
			
			if (annotation == RulesAnnotation.None) {
				return string.Format("<b>{0}. </b> {1}", spacedDisplayIndex, rule.ToString());
			}
			
			
			// Red X is the default for NoMatch and any other annotation not listed. Match gives
			// green >, and Skip gives yellow V, wrapped in Unity rich-text tags.
			var color = "red";
			char annotationChar = 'X';
			switch (annotation) {
				case RulesAnnotation.Match:
					color = "green";
					annotationChar = '>';
					break;
				case RulesAnnotation.Skip:
					color = "yellow";
					annotationChar = 'V';
					break;
			}
			
			return string.Format("<b>{0}.<color={1}>{2}</color></b> {3}", spacedDisplayIndex, color, annotationChar, rule.ToString());

			
		}
		
	}
}
