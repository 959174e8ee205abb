/*
 * Keeps one shared UIMenu that loads a menu scene additively by the name of its MenuType and moves
 * that scene's MenuRoot object under a parent object. Later it unloads the scene and destroys the
 * moved MenuRoot. LoadMenu and UnLoadMenu start the work and register callbacks with SceneManager;
 * each callback updates NowMenu, removes itself and then finishes the setup or teardown.
 * UnLoadMenu acts only on NowMenu, so it does nothing until a load has completed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

//*****************************************************************************
// 画面本体
//*****************************************************************************
public class UIMenu
{
	//*************************************************************************
	//  変数
	//*************************************************************************
    static private UIMenu Instance = null;

    /// <summary>
    /// TargetInvalidFirst marks that no menu is loaded.
    /// </summary>
    private MenuType nowMenu = MenuType.TargetInvalidFirst;  // 現在ロードしているメニュー
    public  MenuType NowMenu {  get { return nowMenu; } private set { nowMenu = value; } }
    private MenuType LoadMenuType {  get; set; }            // ロードしたばかりのメニュー
    private MenuType UnLoadMenuType { get; set; }            // 最後に破棄したメニュー
    private GameObject ParentObject = null;                 // 親のゲームオブジェクト

	//*************************************************************************
	//  関数
	//*************************************************************************
	//-----------------------------------------------------------------------------
    //  コンストラクタ
    //-----------------------------------------------------------------------------
    private UIMenu()
    {
    }
    //-----------------------------------------------------------------------------
    //  コンストラクタ
    //-----------------------------------------------------------------------------
    private UIMenu(GameObject parent)
    {
        this.ParentObject = parent;
    }

    //-----------------------------------------------------------------------------
    //  初期化
    //-----------------------------------------------------------------------------
    static public UIMenu CreateInstance(GameObject parent)
    {
        // If an instance already exists, it is returned and the new parent is ignored.
        if (null != UIMenu.Instance)
        {
            return (UIMenu.Instance);
        }

        UIMenu.Instance = new UIMenu(parent);
        return (UIMenu.Instance);
    }

	//-----------------------------------------------------------------------------
    /// <summary>
    /// 新たなシーンのロードを始める
    /// </summary>
    //-----------------------------------------------------------------------------
    public bool LoadMenu(MenuType menuType)
    {

        // Only values from TargetFirst through TargetLast load; any other value returns false with
        // nothing loaded. The enum name is used as the scene name.
        if (MenuType.TargetFirst <= menuType && menuType <= MenuType.TargetLast)
        {
            // シーンを追加でロードする
            SceneManager.LoadScene(menuType.ToString(), LoadSceneMode.Additive);
            // シーンが追加でロードされ終わったら呼ばれるようデリゲートを設定
            SceneManager.sceneLoaded += this.OnSceneLoaded;

            // ロードしたばかりのメニューとして記憶
            this.LoadMenuType = menuType;
        }
        else
        {
            return (false);
        }
        return (true);
    }

    //-----------------------------------------------------------------------------
    /// <summary>
    /// シーンアンロード開始処理
    /// </summary>
    //-----------------------------------------------------------------------------
    public bool UnLoadMenu()
    {
        // Acts only after OnSceneLoaded has set NowMenu. Before that NowMenu is TargetInvalidFirst
        // and false is returned.
        if (MenuType.TargetFirst <= this.NowMenu && this.NowMenu <= MenuType.TargetLast)
        {
            SceneManager.UnloadSceneAsync(this.NowMenu.ToString());
            SceneManager.sceneUnloaded += this.OnSceneUnloaded;
            this.UnLoadMenuType = this.NowMenu;
        }
        else
        {
            return (false);
        }
        return (true);
    }
    //-----------------------------------------------------------------------------
    /// <summary>
    /// シーン追加ロード完了！
    /// </summary>
    //-----------------------------------------------------------------------------
    private void OnSceneLoaded(Scene scene, LoadSceneMode sceneMode)
    {
        // Runs for the next scene loaded by any caller and takes LoadMenuType as the loaded menu,
        // without reading the scene argument.
        Debug.Log("Loaded : " + this.LoadMenuType.ToString());

        // 現在のメニューをロードしたばかりのメニューとして記憶
        this.NowMenu = this.LoadMenuType;
        // ロードしたばかりのメニューを無効指定に
        this.LoadMenuType = MenuType.TargetInvalidFirst;
        // デリゲートを解除
        SceneManager.sceneLoaded -= this.OnSceneLoaded;

        // Runs after the handler is removed, so the reparenting happens once per LoadMenu.
        this.InitMenu();
    }

    //-----------------------------------------------------------------------------
    /// <summary>
    /// シーンアンロード完了！
    /// </summary>
    //-----------------------------------------------------------------------------
    private void OnSceneUnloaded(Scene i_unloaded)
    {
        Debug.Log("UnLoaded : " + this.UnLoadMenuType.ToString());

        this.UnLoadMenuType = MenuType.TargetInvalidFirst;                     // 最後に破棄したメニューを無効指定に
        this.NowMenu = MenuType.TargetInvalidFirst;                 // 現在のメニューを無効指定に
        SceneManager.sceneUnloaded -= this.OnSceneUnloaded;         // デリゲートを解除

        // NowMenu is already cleared here, so a new LoadMenu can follow.
        this.FinalizeMenu();
    }

    //-----------------------------------------------------------------------------
    /// <summary>
    /// 最初初期化
    /// </summary>
    //-----------------------------------------------------------------------------
    private void InitMenu()
    {
        var parentobj = this.ParentObject.gameObject;

        // Searches every loaded scene by name, so only one object named MenuRoot should exist.
        GameObject menuroot = GameObject.Find("MenuRoot");

        if (null != menuroot)
        {
            // MenuRoot moves into the parent's scene, so unloading the menu scene does not remove
            // it; FinalizeMenu destroys it instead.
            menuroot.transform.parent = parentobj.transform; //この場合はCanvasを親にしている
        }
        else
        {
            Debug.Log("nurupo");
        }
    }

    //-----------------------------------------------------------------------------
    /// <summary>
    /// 最後に破棄処理
    /// </summary>
    //-----------------------------------------------------------------------------
	private void FinalizeMenu()
    {
        // Looks only among ParentObject's direct children, which is where InitMenu placed
        // MenuRoot.
        var menuroot = this.ParentObject.transform.Find("MenuRoot");

        if (null != menuroot)
        {
            GameObject.DestroyObject(menuroot.gameObject);
        }


    }
} // UIMenu
