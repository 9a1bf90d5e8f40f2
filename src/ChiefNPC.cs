/*
 * Replaces %0 in this NPC's text with the final-number digit for its npcType.
 */
using UnityEngine;

public class ChiefNPC : NPC {
	protected override string GetWords () {
		string toReturn = TokenMgr.Instance.GetText (name);
		toReturn = toReturn.Replace("%0", FinalNumber.Instance.getDigit(npcType).ToString());
		return toReturn;
	} 
}
