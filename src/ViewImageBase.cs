/*
 * Gives image views a lazily cached Image from the same GameObject, which RequireComponent makes
 * sure exists. Assigning ImageObject replaces the cached component.
 */
using UnityEngine;
using UnityEngine.UI;

//担当コンポーネントが指定されていない場合、自動で追加します
[RequireComponent(typeof(Image))]
public abstract class ViewImageBase<ViewModelType> : ViewBase<ViewModelType> where ViewModelType : MenuManagerBase, new() {
    private Image imageObject;
    protected Image ImageObject
    {
        get
        {
            if (null == imageObject)
            {
                imageObject = GetComponent<Image>();
            }
            return imageObject;
        }
        set
        {
            if (null == imageObject)
            {
                imageObject = GetComponent<Image>();
            }
            imageObject = value;
        }
    }
}
