/// <summary>
/// 作戦指令テントシーン用メニュー種類
/// </summary>
public enum OperationsHeadquartersMenu
{
    /// <summary>
    /// MissionSelect shares 0 with the First marker. Values then run in order up to QuestMenu at
    /// 14, with no Last marker.
    /// </summary>
    OperationsHeadquartersMenuFirst = 0,
    MissionSelect = 0,  // クエスト選択メニュー
    WeponSelect,  // 武器選択メニュー
    Ranking,  // ランキングメニュー
    GameSetting,  // ゲーム設定
    SystemSetting,  // システム設定
    TitleBack,  // タイトルに戻る
    DifficultyHell, //ヘルを選ぶ
    Help,           // ヘルプ画面
    TopMenu,            // メインメニューに戻る
    NowLoading,             //ロード中
    ScoreMenu,              //戦績画面
    ResultMenu,             //リザルト画面
    PauseMenu,              //ポーズ画面
    GameOverMenu,           //ゲームオーバー画面
	QuestMenu,              //クエストメニュー（ランク選択含む）
};
