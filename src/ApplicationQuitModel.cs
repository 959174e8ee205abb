/*
 * Drives a quit-confirmation window. At start it loads the message and the Yes/No labels for the
 * saved text language into a shared data object that the view components read, then hides the
 * window. Open and Close fire animator triggers, switch the canvas group's alpha and enable or
 * disable the child Menu, so both rely on Start having already cached the Animator and the Menu.
 */
using UnityEngine;

public class ApplicationQuitModel : MonoBehaviour
{

    [SerializeField]TextMaster textMaster = null;
    public TextMaster TextMaster { get { return textMaster; } set { textMaster = value; } }

    ViewReferenceData viewReferenceData = null;
    /// <summary>
    /// Created on first read, so a view can reach it before Initialize has filled in the strings.
    /// </summary>
    public ViewReferenceData ViewReference { get { if (viewReferenceData == null) { viewReferenceData = new ViewReferenceData(); }return viewReferenceData; } }

    Animator MessageWindow = null;
    AnimatorStateInfo stateInfo;
    Menu menu;

    void Start()
    {
        MessageWindow = GetComponent<Animator>();
        Initialize();
    }

    void Initialize()
    {
        ViewReference.QuitMessage = GetText("Application/Quit")  ;
        ViewReference.Yes         = GetText("Common/Yes")        ;
        ViewReference.No          = GetText("Common/No")         ;
        menu = GetComponentInChildren<Menu>();
        // The menu starts disabled and only Open enables it, so the hidden window takes no menu
        // input.
        menu.enabled = false;
        GetComponent<CanvasGroup>().alpha = 0f;
    }

    public void Open()
    {
        stateInfo = MessageWindow.GetCurrentAnimatorStateInfo(0);
        GetComponent<CanvasGroup>().alpha = 1f;
        // The trigger fires only when the window is not already open, and clearing GoClose keeps a
        // trigger left pending by an earlier Close from sending the window straight back.
        if (!stateInfo.IsName("MessageWindowOpen"))
        {
            MessageWindow.SetTrigger("GoOpen");
            MessageWindow.ResetTrigger("GoClose");
        }
        menu.enabled = true;
    }

    /// <summary>
    ///CloseアニメーションをStartさせます。
    /// </summary>
    public void Close()
    {
        stateInfo = MessageWindow.GetCurrentAnimatorStateInfo(0);
        if (!stateInfo.IsName("MessageWindowHide"))
        {
            MessageWindow.SetTrigger("GoClose");
            MessageWindow.ResetTrigger("GoOpen");
        }
        // Alpha drops to zero at once, so the window disappears without waiting for the hide
        // animation to finish.
        GetComponent<CanvasGroup>().alpha = 0f;
        menu.enabled = false;
    }

    //テキストのロード
    private string GetText(string key)
    {
        // Each supported language reads one column of the TextMaster entry; any other language
        // value yields "NoData".
        switch (Singleton<SaveData>.Instance.TextLanguage)
        {
            case Languages.Japanese:
                return TextMaster.Find(key).Language1;
            case Languages.English:
                return TextMaster.Find(key).Language2;
            case Languages.Chinese:
                return TextMaster.Find(key).Language3;
            default:
                return "NoData";
        }
    }

    /// <summary>
    /// Holds the three localized strings that ApplicationQuitView copies into its Text components.
    /// </summary>
    public class ViewReferenceData
    {
        public string QuitMessage ;
        public string Yes         ;
        public string No          ;
    }

}
