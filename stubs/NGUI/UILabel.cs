// Stand-in for NGUI's UILabel and UIFont: the label keeps its text (what TouchScreen.Tree prints), font, font size
// and effect color. There are no font metrics here: printedSize is estimated from the font size (half an em for
// ASCII characters, a full em for others, one em per line), and a UIFont's glyph advances the same way from its
// size.
using UnityEngine;

public class UILabel : UIWidget
{
	protected string mText = "";
	protected UIFont mFont;
	protected int mFontSize = 16;
	protected Color mEffectColor = Color.black;

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}

	public UIFont font
	{
		get { return mFont; }
		set { mFont = value; }
	}

	public int fontSize
	{
		get { return mFontSize; }
		set { mFontSize = value; }
	}

	public Color effectColor
	{
		get { return mEffectColor; }
		set { mEffectColor = value; }
	}

	public Vector2 printedSize
	{
		get
		{
			if (string.IsNullOrEmpty(mText)) return Vector2.zero;
			float widest = 0f;
			float line = 0f;
			int lines = 1;
			foreach (char ch in mText)
			{
				if (ch == '\n')
				{
					++lines;
					line = 0f;
					continue;
				}
				line += (ch < 0x80) ? mFontSize * 0.5f : mFontSize;
				if (line > widest) widest = line;
			}
			return new Vector2(widest, lines * mFontSize);
		}
	}
}

public class UIFont : MonoBehaviour
{
	// Not in stock NGUI 3.x (there the glyphs are BMGlyph in UIFont.bmFont); declared as src uses it.
	public class Glyph
	{
		public int advance;
	}

	int mSize = 16;

	/// <summary>
	/// No font data is loaded here: every character has a glyph, half an em wide for ASCII, a full em for others.
	/// </summary>
	public Glyph GetGlyph(int ch)
	{
		Glyph glyph = new Glyph();
		glyph.advance = (ch < 0x80) ? mSize / 2 : mSize;
		return glyph;
	}
}
