/*
 * A slug NPC whose dialogue replaces "%0" with FinalNumber's digit for its npcType.
 */
using UnityEngine;

public class SlugChiefNPC : SlugNPC
{
    protected override string GetWords()
    {
        string words = TokenMgr.Instance.GetText(name);

        words = words.Replace("%0", FinalNumber.Instance.getDigit(npcType).ToString());
        return words;

    }
}
