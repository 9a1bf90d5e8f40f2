using UnityEngine;


public class FinalNumber : MonoBehaviour {
	//in order of appearance
	public static FinalNumber Instance;

	public int burrowerNumberInOrder;
	public int seedlingNumberInOrder;
	public int slugNumberInOrder;
	public int birdNumberInOrder;
	public int yetiNumberInOrder;

	private int finalNumber;

	void Awake() {
		Instance = this;	
	}

	// Use this for initialization
	void Start () {
		int number = SaveMgr.Instance.GetInt("FinalNumber", -1);
		if (number == -1) {
			// Mathf.Repeat of a random value below 10^5 by 10^5 keeps the number in 0–99999, so
			// it has five digits with leading zeros allowed. It is saved once and reused, and -1
			// marks that nothing is saved yet.
			number = (int)(Mathf.Repeat(Random.Range(0, (int)Mathf.Pow(10,5)), Mathf.Pow(10,5)));
			SaveMgr.Instance.SetInt("FinalNumber", number);	
		}
		finalNumber = number;
	}

	public int getDigit(int index) {
		// The index counts from the least significant digit: 0 gives the units and 4 gives the
		// ten-thousands. For 40213, index 2 gives 2.
		return ((finalNumber / (int)Mathf.Pow(10, index)) % 10);
	}

	public int getDigit(NPCType npcType) {
		switch (npcType) {
		case NPCType.kBurrower:
			return getDigit(burrowerNumberInOrder);
		case NPCType.kSeedling:
			return getDigit(seedlingNumberInOrder);
		case NPCType.kNester:
			return getDigit(birdNumberInOrder);
		case NPCType.kYeti:
			return getDigit(yetiNumberInOrder);
		case NPCType.kSlug:
			return getDigit(slugNumberInOrder);
		// Unlisted NPC types get digit 0.
		default:
			return 0;
		}
	}

	public int getFullNumber() {
		return finalNumber;
	}
}
