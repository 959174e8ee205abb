/*
 * Displays a long integer as a row of digit sprites, one child Image per character, aligned to the
 * left or right of the child list. Value converts the number to a string and maps each character,
 * including '-', to its sprite through dicSprite, then enables the children used and disables the
 * rest.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ImageNum : MonoBehaviour {

	[SerializeField]
	Sprite _0;
	[SerializeField]
	Sprite _1;
	[SerializeField]
	Sprite _2;
	[SerializeField]
	Sprite _3;
	[SerializeField]
	Sprite _4;
	[SerializeField]
	Sprite _5;
	[SerializeField]
	Sprite _6;
	[SerializeField]
	Sprite _7;
	[SerializeField]
	Sprite _8;
	[SerializeField]
	Sprite _9;
	[SerializeField]
	Sprite _Minus;

	[SerializeField]
	bool leftAlignment;

	GameObject[] numSpriteGird;

	Dictionary<char, Sprite> dicSprite;

	/// <summary>
	/// Starts at long.MaxValue so that any other first assignment passes the change check and
	/// draws.
	/// </summary>
	long showValue = long.MaxValue;

	void Awake()
	{
		dicSprite = new Dictionary<char, Sprite>()
		{
			{'0',_0 },
			{'1',_1 },
			{'2',_2 },
			{'3',_3 },
			{'4',_4 },
			{'5',_5 },
			{'6',_6 },
			{'7',_7 },
			{'8',_8 },
			{'9',_9 },
			{'-',_Minus },
		};

		Value=showValue;
	}

	public long Value
	{
		get
		{
			return showValue;
		}
		set
		{
			// Redraws only on change, so setting the same value every frame costs nothing.
			if (showValue != value)
			{
				showValue = value;
				string text = value.ToString();
				int i = 0;

				// 左配置
				if(this.leftAlignment)
				{
					int StrID = 0;
					// Fills children from index 0 and stops at whichever runs out first, the
					// children or the characters.
					for (; i < this.transform.childCount && i < text.Length; ++i)
					{
						this.transform.GetChild(i).GetComponent<Image>().sprite = dicSprite[text[StrID]];
						this.transform.GetChild(i).GetComponent<Image>().enabled = true;
						StrID++;
					}
					for (; i < this.transform.childCount; ++i)
					{
						this.transform.GetChild(i).GetComponent<Image>().enabled = false;
					}
				}
				// 右配置
				else
				{
					// Right alignment blanks the leading children; e.g. with 5 children and value
					// 42, children 0–2 are disabled and 3–4 show '4' and '2'.
					for (; i < this.transform.childCount - text.Length; ++i)
					{
						this.transform.GetChild(i).GetComponent<Image>().enabled = false;
					}
					int StrID = 0;
					for (; i < this.transform.childCount; ++i)
					{
						this.transform.GetChild(i).GetComponent<Image>().sprite = dicSprite[text[StrID]];
						this.transform.GetChild(i).GetComponent<Image>().enabled = true;
						StrID++;
					}
				}
			}
		}
	}
}
