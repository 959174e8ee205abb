/*
 * Gives text views a TextString property that reads and writes the text of the Text component on
 * the same GameObject, finding and caching that component on first use.
 */
using UnityEngine;
using UnityEngine.UI;

//担当コンポーネントが指定されていない場合、自動で追加します
[RequireComponent(typeof(Text))]
public abstract class ViewTextBase<ViewModelType> : ViewBase<ViewModelType> where ViewModelType : MenuManagerBase, new() {
    private Text textObject;
    protected string TextString
    {
        get
        {
            if (null == textObject)
            {
                textObject = GetComponent<Text>();
            }
            return textObject.text;
        }
        set
        {
            if (null == textObject)
            {
                textObject = GetComponent<Text>();
            }
            textObject.text = value;
        }
    }
}
