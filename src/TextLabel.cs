/*
 * Draws text from sprites. SetText rebuilds a child that holds one sprite per character, finds
 * each sprite by name through GetChar, and aligns the row.
 */
using UnityEngine;

public class TextLabel : MonoBehaviour {
	public enum TextFieldAlign {
		LEFT

		,CENTER
		,RIGHT
	}

	public TextFieldAlign align = TextFieldAlign.CENTER;

	public string defText = string.Empty;

	public Sprite[] fontSprites;

	public GameObject spritePrefab;

	private GameObject digitsConteiner;

	private SpriteRenderer spriteRenderer;

	private string[] names;

	public int spritesLayerOrder = 1;

	[HideInInspector]
	public float summWidth;

	void Start () {
		if (defText != string.Empty) {
			SetText(defText);
		}

		spriteRenderer = GetComponent<SpriteRenderer>();
		if (spriteRenderer != null) {
			spriteRenderer.sprite = null;
		}
	}

	void Update () {
	
	}

	public Sprite GetChar(string charName) {
		// Names are cached on first use. Each character must match a sprite named exactly that
		// character, such as "7".
		if (names == null) {
			names = new string[fontSprites.Length];
			for (int i = 0; i < names.Length; i++) {
				names[i] = fontSprites[i].name;
			}
		}
		
		return fontSprites[System.Array.IndexOf(names, charName)];
	}

	public void SetText(string wordStr) {
		// Concatenating with an empty string turns null into empty text.
		wordStr = string.Empty + wordStr;
	
		Destroy(digitsConteiner);
		digitsConteiner = new GameObject("Word");
		digitsConteiner.transform.parent = transform;
		digitsConteiner.transform.localScale = new Vector3(1, 1, 1);
		digitsConteiner.transform.localPosition = Vector3.zero;

		summWidth = 0;


		foreach(char c in wordStr) {
			float curWidth = 0;

			if (c == ' ') {
				curWidth = 0.3f;

				summWidth += curWidth;
			} else {
				SpriteRenderer digit = (Instantiate(spritePrefab) as GameObject).GetComponent<SpriteRenderer>();
				digit.sprite = GetChar(c.ToString());
				digit.sortingOrder = spritesLayerOrder;
				if (spriteRenderer != null) {
					digit.color = spriteRenderer.color;
				}
				
				digit.transform.parent = digitsConteiner.transform;
				digit.transform.localScale = new Vector3(1, 1, 1);

				// Width is the sprite's pixel width × 0.8 / 100, so 50 px gives 0.4 units.
				curWidth = digit.sprite.rect.width * 0.8f/100f;

				digit.transform.localPosition = Vector3.right*summWidth;

				summWidth += curWidth;
			}

			// Alignment is reapplied after each character, so the last pass sets the final
			// position.
			if (align == TextFieldAlign.CENTER) {
				digitsConteiner.transform.localPosition = new Vector2(-summWidth/2f + 0.15f, 0);
			}

			if (align == TextFieldAlign.RIGHT) {
				// RIGHT puts the last character's left edge at the origin; two digits 0.4 units
				// wide shift the row by -0.4.
				digitsConteiner.transform.localPosition = new Vector2(-summWidth + curWidth, 0);
			}
		}
	}
}
