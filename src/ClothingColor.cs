/*
 * Pushes clothesColor onto each clothing sprite, in edit mode too, only after the colour changes.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ClothingColor : MonoBehaviour {
	public GameObject[] clothing;
	public Color clothesColor;
	private Color c;


	void Update () {
		if (c == clothesColor)
			return;

		c = clothesColor;
		foreach (GameObject cloth in clothing) {
			cloth.GetComponent<SpriteRenderer>().color = c;
		}
	}
}
