/*
 * Draws one string with two stacked Text components: the Text on this object is black with the
 * main color's alpha, and its Shadow effects get the same color, while a child named "Text" shows
 * the actual color. Update copies the serialized text, size, alignment and color into both every
 * frame, also in edit mode, so inspector edits appear at once.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
[ExecuteInEditMode]
[DisallowMultipleComponent]
public class EDFText : MonoBehaviour {

	[SerializeField,TextArea]
	private string _text;

	public string text
	{
		get
		{
			return _text;
		}
		set
		{
			_text = value;

			if(text1!=null && text2 != null)
			{
				text1.text = text2.text = value;
			}
		}
	}

	[SerializeField]
	private int _fontSize;

	public int fontSize
	{
		set
		{
			// Requires Awake to have run, since it writes to both Text components without a null
			// check.
			text1.fontSize = text2.fontSize = _fontSize = value;
		}
		get
		{
			return _fontSize;
		}
	}

	[SerializeField]
	private Color _color;

	public Color color
	{
		set
		{
			// Only the front text takes the color; Update reapplies its alpha to the back text and
			// shadows on the next frame.
			text2.color = _color = value;
		}
		get
		{
			return _color;
		}
	}

	[SerializeField]
	private TextAnchor alignment;

	private Text text1;
	private Text text2;

	private Shadow[] shadow;

	// Use this for initialization
	void Awake () {
		// 影部分のテキスト
		text1 = GetComponent<Text>();
		shadow = text1.GetComponents<Shadow>();

		// hackit、テキストは２枚作る、そのうちの一枚
		// もう片方のテキスト、実際表示するテキスト
		// Shadow付きだと重くなってしまい使いものにならないので、２枚重ねて使います
		this.text2 = transform.Find("Text").GetComponent<Text>();

		// 初回セットアップ
		this.Update();
	}
	
	// Update is called once per frame
	void Update () {
		this.text1.alignment = 
		this.text2.alignment = alignment;

		this.text1.text =
		this.text2.text = _text;

		this.text1.fontSize =
		this.text2.fontSize = _fontSize;

		this.text2.color = _color;

		// The back layer and shadows keep only the alpha, so fading the main color fades the whole
		// outline with it.
		Color c = new Color(0, 0, 0, _color.a);

		this.text1.color = c;

		if (shadow != null)
		{
			foreach (var s in shadow)
			{
				s.effectColor = c;
			}
		}
	}
}
