/*
 * Unity component between the game data and RulesViewScript. It chooses which rule set the view
 * shows and, for debugging, marks how the selected pawn fares against each rule. The level is read
 * through the GameData singleton, and setup and show/hide calls pass straight to the view.
 */
using UnityEngine;

using MINELIX.LanguageArts.GameModel;
using MINELIX.LanguageArts.RuleModel;

namespace MINELIX.LanguageArts {
	public class RulesControllerScript : MonoBehaviour {
		
		public RulesViewScript rulesView;
		
		public RulesControllerScript () {
			Data = GameData.GetInstance();
		}
		
		private GameData Data { get; set; }
		
		
		internal void SetupCurrentLevelRules() {
			rulesView.SetupCurrentLevelRules();			
		}
		
		internal void ShowRulesUI() {
			rulesView.ShowRulesUI();
		}
		
		internal void HideRulesUI() {
			rulesView.HideRulesUI();
		}
		
		/// <summary>
		/// Rules are evaluated in order against the selected pawn. Each failing rule is marked
		/// NoMatch, and the first match is marked Match, after which later rules keep whatever
		/// annotation they had. Example: with four rules and rule 2 matching, rules 0 and 1 show
		/// NoMatch, rule 2 shows Match, and rule 3 is unchanged.
		/// </summary>
		internal void ShowDebugInfo() {
			var pawn = Data.CurrentLevel.ActiveGrid.GetSelectedPawn();
			if (pawn == null)
				return;
			
			var ruleSet = rulesView.DisplayRuleSet;
						
			for (int i = 0; i < ruleSet.Rules.Count; i++) {
				var rule = ruleSet.Rules[i];
				
				var matchesCondition = Data.CurrentLevel.ActiveGrid.EvaluateRule(rule, pawn);
				
				if (matchesCondition) {
					rulesView.AnnotateDisplayRule(i, RulesAnnotation.Match);
					// No need to go any further
					return;
				}
					
				
				else
					rulesView.AnnotateDisplayRule(i, RulesAnnotation.NoMatch);
			}
		}
		
		/// <summary>
		/// Resets every displayed rule to plain text, removing what ShowDebugInfo wrote.
		/// </summary>
		internal void ClearDebugInfo() {
			var ruleSet = rulesView.DisplayRuleSet;
			for (int i = 0; i < ruleSet.Rules.Count; i++) {
				rulesView.AnnotateDisplayRule(i, RulesAnnotation.None);	
			}
		}
		
		
		internal void SetEditableRuleSet(string id, bool createIfNone, bool showDebugInfo) {
			
			if (string.IsNullOrEmpty(id))
				throw new System.ArgumentException("id");
			
			
			var level = Data.CurrentLevel;
			
			// Only the exact string ALL selects the universal set. Any other id is keyed by its
			// first character in upper case, so "b" and "bee" both pick set "B".
			if (id == "ALL") {
				SetEditableRuleSet(level.GetUniversalRuleSet(), showDebugInfo);
			}
			
			else {
				var ruleSetName = char.ToUpperInvariant(id[0]).ToString();
				if (level.Rules.ContainsKey(ruleSetName)) {
					SetEditableRuleSet(level.Rules[ruleSetName], showDebugInfo);
				}
				else if (createIfNone) {
					// The new set is stored in the level's rule dictionary before it is shown, so
					// later lookups find it.
					var newRuleSet = new RuleSet(ruleSetName);
					level.Rules[ruleSetName] = newRuleSet;
					SetEditableRuleSet(newRuleSet, showDebugInfo);
				} 
				else {
					// Without createIfNone, an unknown name falls back to the universal set.
					SetEditableRuleSet(level.GetUniversalRuleSet(), showDebugInfo);
				}
			}
		}
		
		
		internal void SetEditableRuleSet(RuleSet ruleSet, bool showDebugInfo) {
			rulesView.DisplayRuleSet = ruleSet;
			
			rulesView.UpdateRulesDisplay();			// Show the rules
			
			// Debug info comes after UpdateRulesDisplay because annotating rewrites the text
			// objects that the update creates.
			if (showDebugInfo)
				ShowDebugInfo();
		}
		
		
		
	}
}
