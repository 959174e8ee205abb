/*
 * A menu manager that does nothing. Every override is empty, and IsView is an auto property that
 * ignores the base isView field.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PeriodSelectMenuViewManager : MenuManagerBase
{
    protected override bool IsView { get; set; }

    public override void OnNotify(MenuEvent eventType, object data)
    {

    }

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

    /// <summary>
    /// Does not call base.Update.
    /// </summary>
    protected override void Update()
    {
       
    }
}
