/*
 * Supplies view models with localized strings and input button labels. Text comes from the model's
 * TextMaster rows by ID, with the column chosen by the current language. Button labels come from
 * the saved key assignments, rewritten into controller-style names. A missing key or an unhandled
 * language gives "NoData" instead of throwing.
 */
using UnityEngine;
using System.Linq;

public abstract class ViewModelBase : MenuManagerBase
{
    //監視対象Model オブジェクト
    [SerializeField, Tooltip("監視対象Model オブジェクト")]
    protected MenuManager ModelObject;

    /// <summary>
    /// The language is read from the model on every lookup, so ModelObject must be assigned first.
    /// </summary>
    public Languages Language
    {
        get
        {
            return ModelObject.ViewModelReference.Language;
        }
    }
    //Keyで指定したテキストのみをマスターデータから取得
    protected string GetText(string key)
    {
        //キーの有無確認
        bool allcheck = ModelObject.TextMaster.Any(a => a.ID == key);
        // The Any check comes first because First would throw on a missing ID. Each TextMaster row
        // holds one string per language, in columns Language1 to Language5.
        if(!allcheck)
        {
            Debug.Log("GetText No Key :" + key);
            return "NoData";
        }
        //選択言語取得
        switch (this.Language)
        {
            case Languages.Japanese:
                return ModelObject.TextMaster.Where(a => a.ID == key).First().Language1;
            case Languages.English:
                return ModelObject.TextMaster.Where(a => a.ID == key).First().Language2;
            case Languages.Chinese:
                return ModelObject.TextMaster.Where(a => a.ID == key).First().Language3;
            case Languages.OtherLanguage1:
                return ModelObject.TextMaster.Where(a => a.ID == key).First().Language4;
            case Languages.OtherLanguage2:
                return ModelObject.TextMaster.Where(a => a.ID == key).First().Language5;
        }
        // Reached only for a language value not listed above.
        return "NoData";
    }


    //文字列のFormatして返す
    public string FormatInputKeyText(string formatString)
    {
        // Fills placeholders {0} to {5} with the GamePad1 labels for Fire1, ChangeWeapon, Boost,
        // Pause, Submit and Cancel, in that order.
        return string.Format(formatString, GetInputKeyName(InputGroup.GamePad1, InputKeys.Fire1), GetInputKeyName(InputGroup.GamePad1, InputKeys.ChangeWeapon), GetInputKeyName(InputGroup.GamePad1, InputKeys.Boost), GetInputKeyName(InputGroup.GamePad1, InputKeys.Pause), GetInputKeyName(InputGroup.GamePad1, InputKeys.Submit),GetInputKeyName(InputGroup.GamePad1, InputKeys.Cancel));
    }


    //入力キー名称取得＋キー名称文字列置き換え
    protected string GetInputKeyName(InputGroup group,InputKeys key)
    {
        // KeyAssigns is indexed by group, then by key. The label joins the given group's
        // assignment and group 0's assignment with a slash, each one rewritten separately.
        var text = ReplaceXinputString(Singleton<SaveData>.Instance.KeyAssigns[(int)group][(int)key]);
        text += "/";
        text += ReplaceXinputString(Singleton<SaveData>.Instance.KeyAssigns[(int)0][(int)key]);
        return text;
    }
    //XINPUTのボタン名称になれた方向け統一表記変換
    private string ReplaceXinputString(string keyName)
    {
        // Exact names are matched first, so whole words such as Right become RIGHT before the
        // substring rules below could shorten them to R.
        if (keyName == "A")
            return "A";
        if (keyName == "B")
            return "B";
        if (keyName == "C")
            return "C";
        if (keyName == "X")
            return "X";
        if (keyName == "Y")
            return "Y";
        if (keyName == "A")
            return "Z";
        if (keyName == "LB")
            return "LB";
        if (keyName == "LB2")
            return "LT";
        if (keyName == "RB")
            return "RB";
        if (keyName == "RB2")
            return "RT";
        if (keyName == "Select")
            return "BACK";
        if (keyName == "Pause")
            return "START";
        if (keyName == "Down")
            return "DOWN";
        if (keyName == "Up")
            return "UP";
        if (keyName == "Left")
            return "LEFT";
        if (keyName == "Right")
            return "RIGHT";

        // Any other name has substrings rewritten in order, so JoystickButton4 becomes Button4 and
        // then LB, and Keypad becomes Pad. -axis7 and -axis6 are replaced before axis7 and axis6,
        // so a negative axis reads DOWN or LEFT rather than a minus sign before UP or RIGHT.
        keyName = keyName.Replace("Joystick", string.Empty);
        keyName = keyName.Replace("Right", "R ");
        keyName = keyName.Replace("Left", "L ");
        keyName = keyName.Replace("Keypad", "Pad");
        keyName = keyName.Replace("Button0", "A");
        keyName = keyName.Replace("Button1", "B");
        keyName = keyName.Replace("Button2", "X");
        keyName = keyName.Replace("Button3", "Y");
        keyName = keyName.Replace("Button4", "LB");
        keyName = keyName.Replace("Button5", "RB");
        keyName = keyName.Replace("Button6", "BACK");
        keyName = keyName.Replace("Button7", "START");
        keyName = keyName.Replace("Button8", "LSB");
        keyName = keyName.Replace("Button9", "RSB");
        keyName = keyName.Replace("-axis7", "DOWN");
        keyName = keyName.Replace("axis7", "UP");
        keyName = keyName.Replace("-axis6", "LEFT");
        keyName = keyName.Replace("axis6", "RIGHT");
        keyName = keyName.Replace("axis9", "LT");
        keyName = keyName.Replace("axis10", "RT");
        return keyName;
    }

    //Keyで指定した武器名称のみをマスターデータから取得
    protected string GetWeaponName(int id)
    {
        // Same lookup as GetText with a built key; id 3 gives Weapon/3/Name.
        string key = "Weapon/" + id + "/Name";
        //キーの有無確認
        bool allcheck = ModelObject.TextMaster.Any(a => a.ID == key);
        if (!allcheck)
        {
            Debug.Log("GetText No Key :" + key);
            return "NoData";
        }
        //選択言語取得
        switch (this.Language)
        {
            case Languages.Japanese:
                return ModelObject.TextMaster.Where(a => a.ID == key).First().Language1;
            case Languages.English:
                return ModelObject.TextMaster.Where(a => a.ID == key).First().Language2;
            case Languages.Chinese:
                return ModelObject.TextMaster.Where(a => a.ID == key).First().Language3;
            case Languages.OtherLanguage1:
                return ModelObject.TextMaster.Where(a => a.ID == key).First().Language4;
            case Languages.OtherLanguage2:
                return ModelObject.TextMaster.Where(a => a.ID == key).First().Language5;
        }
        return "NoData";
    }

}
