/*
 * Moves the label left every frame and wraps it back to the right reference edge once its whole
 * estimated width has passed the margin. The width is estimated from the font's glyph advances,
 * scaled by the screen's aspect ratio.
 */
using UnityEngine;

public class AutoScrollLabel : MonoBehaviour {
	public float margin = _margin;
	public static float _margin = -30.0f;
	public static float _speed = 0.4f;
	public float speed = _speed;

	void Start () {
		
	}
	
	void Update () {
		Vector3 vec = transform.localPosition;
		vec.x -= (speed * 0.2f);
		// The label wraps only once its right end is left of margin. For example, x = -200 with a
		// length of 150 gives -50, which is less than -30.
		if (vec.x + CalcuLabelLength(gameObject.GetComponent<UILabel>()) < margin) {
			gameObject.transform.localPosition = new Vector3(SizeController.instance.referenceWidth, 0, 0);
		}
		else {
			transform.localPosition = vec;
		}
	}

	private float CalcuLabelLength(UILabel label)
	{
		int totalwidth_single = 0;
		float width_adjust = label.localSize.x / label.text.Length;
			
		foreach(char ch in label.text) {
			UIFont.Glyph glyph = label.font.GetGlyph(ch);
			if (glyph == null) {
				continue;
			}
			totalwidth_single += (int)(glyph.advance + (ch == ' ' ? 0 : width_adjust));
		}
		float big_x = SizeController._baseScreenHeight * Screen.width / Screen.height * 100;
		return totalwidth_single * big_x / 100;	
	}
}
