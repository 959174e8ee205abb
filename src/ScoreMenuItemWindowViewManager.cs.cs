using UnityEngine;

/// <summary>
/// 研究室ウィンドウを管理する
/// </summary>
public class ScoreMenuItemWindowViewManager : MonoBehaviour
{

    #region MonoBehaviour //mono-behaviour-begin
    // Use this for initialization
    private void Start()
    {

    }

    // Update is called once per frame
    private void Update()
    {

    }

    #endregion //mono-behaviour-end
}
