/*
 * Base for views that watch a view model. OnNotify passes the data to the subclass's UpdateView
 * only when the event matches the serialized MenuEventType. The lifecycle overrides are empty,
 * except Update, which calls the base.
 */
using UnityEngine;

public abstract class ViewBase<ViewModelType> : MenuManagerBase where ViewModelType : MenuManagerBase, new() {
    //監視対象ViewModel オブジェクト
    [SerializeField, Tooltip("監視対象ViewModel オブジェクト")]
    protected ViewModelType ViewModelObject = null;
    //通知を受け取る対象を指定
    [SerializeField, Tooltip("監視対象にするOnProperty系を指定")]
    private MenuEvent menuEventType;
    protected MenuEvent MenuEventType
    {
        get
        {
            return menuEventType;
        }
        set
        {
            menuEventType = value;
        }
    }

    //データ取得処理
    public override void OnNotify(MenuEvent eventType, object data)
    {
        //該当イベントなら更新
        if (this.MenuEventType == eventType)
        {
            // Events of any other type are ignored.
            UpdateView(data);
        }
    }
    //オブジェクトの状態変更（アクティブ・非アクティブ）
    protected override void Close()
    {
    }
    protected override void Initialize()
    {
    }
    protected override void Open()
    {
    }
    protected override void Start()
    {
    }
    protected override void Update()
    {
        base.Update();
    }
    //表示処理
    protected abstract void UpdateView(object data);

}
