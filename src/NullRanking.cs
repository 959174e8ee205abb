/*
 * Simulates an online ranking service by generating ranking rows locally and delivering them
 * through registered callbacks after a one-second coroutine delay. Callers register handlers with
 * the AddReciever methods and then request data. Each Get method fills the shared rankingData
 * field and starts Wait, which picks the callback by search type. CoroutineHandler supplies a
 * persistent GameObject so that this plain class can run coroutines.
 */
using System.Collections;
using UnityEngine;

public class NullRanking : IRanking {
    RankingData[] rankingData;  //ランキングデータを格納する変数
    RankingErrorType rankingError;  //エラーを取得する
    RankingEvent RankingEventFunction;  //関数を格納するための変数

    RankingEvent RankingEventFunctionUserRank;  //関数を格納するための変数
    RankingEventError RankingEventFunctionErrorCode;  //関数を格納するための変数

    /// <summary>
    /// 初期化しているかどうか
    /// </summary>
    public bool IsInitialize {
        get {
            return true;
        }
    }
    /// <summary>
    /// ランキングのエラーを返すときに使います。 
    /// </summary>
    public RankingErrorType RankingError {
        // Reading the error resets it to SUCSESS, so each stored error is returned to only one
        // reader.
        get {
            var result = rankingError;
            rankingError = RankingErrorType.SUCSESS;
            return result;
        }
        set {
            rankingError = value;
        }
    }

    private const float WatiTime = 1.0f;    // WaitTimeの開始の時間を割り当てる

    public IEnumerator Wait(float waitTime, int search_type){
        //Ranking ルール
        // === FriendRank :0, UserRank :1
        // =(引き渡す変数) 0: 仲間のデータ, 1: ユーザーのデータ,

        //ダミーのデータ(UserRank,ErrorCode)をランキングリストスクリプトに渡す
        RankingData[] userRank = new RankingData[0];
        Debug.Log("Wait:Start");
        // 待ち時間を終了するまでコルーチンを保留する
        yield return new WaitForSeconds(waitTime);
        // A search type of -1 reports NETWORK_ERROR to the error handler, 0 passes rankingData to
        // the main handler, and 1 passes it to the user-rank handler; any other value invokes
        // nothing. Both the handler and rankingData are read only after the delay, so a second
        // request made within that second makes both pending deliveries carry the newer rows.
        switch(search_type){
            case  -1:
                RankingErrorType errorCode = RankingErrorType.NETWORK_ERROR;
                RankingEventFunctionErrorCode(errorCode);
                break;
            case 0:
                RankingEventFunction(rankingData,userRank,RankingErrorType.SUCSESS);//登録した関数の実行
                break;
            case 1:
                RankingEventFunctionUserRank(rankingData,userRank,RankingErrorType.SUCSESS);//登録した関数の実行
                break;
        }
        Debug.Log("Wait:Stop");
    }
    /// <summary>
    /// ランキング情報を受け取った後の処理をSetScoreに登録する
    /// </summary>
    public void AddReciever(RankingEvent func) {
        RankingEventFunction = func;
    }
    /// <summary>
    /// ランキング情報を受け取った後の処理をSetScoreに登録する
    /// </summary>
    public void AddRecieverUserRank(RankingEvent func) {
        RankingEventFunctionUserRank = func;
    }

    /// <summary>
    /// ランキング情報を受け取った後の処理をSetScoreに登録する
    /// </summary>
    public void AddRecieverErrorCode(RankingEventError func) {
        RankingEventFunctionErrorCode = func;
    }

    /// <summary>
    /// 仲間情報(ランキング取得)
    /// 《RankingType.Easy_Stage 1刻み》
    /// 結果でイベントハンドラが起動される
    /// </summary>
    public void GetFriendsRanks(RankingType type) {

        if (RankingEventFunction != null) {     //被参照をnullでない場合
            rankingData = new RankingData[25];
            for (int i = 0; i < rankingData.Length; i++) {
                // Example: i = 2 gives rank 3 with score 100000000 - 200 = 99999800.
                rankingData[i].Ranking = i + 1;
                rankingData[i].Name = string.Format("Frend{0:D4}", i);
                rankingData[i].Score = 100000000 - i * 100;
            }
            CoroutineHandler.StartStaticCoroutine(Wait(WatiTime, 0));
        }
    }
    /// <summary>
    /// オンのまとめて取得
    /// 《総合点  RankingType.Easy_Total or 1～5面 RankingType.Easy_Stage1》
    /// 結果でイベントハンドラが起動される
    /// </summary>
    public void GetRangeOfRanks(RankingType type, uint startRank, uint range) {
        if (RankingEventFunction != null) {     //被参照をnullでない場合
            // Easy_Stage1 produces 100 rows and any other type produces 5. startRank and range are
            // not used.
            if (type == RankingType.Easy_Stage1) {
                rankingData = new RankingData[100];
            } else {
                rankingData = new RankingData[5];
            }
            for (int i = 0; i < rankingData.Length; i++) {
                rankingData[i].Ranking = i + 1;
                rankingData[i].Name = string.Format("RangeName{0:D4}", i);
                rankingData[i].Score = 100000000 - i * 100;
            }
            CoroutineHandler.StartStaticCoroutine(Wait(WatiTime, 0));
        }
    }
    /// <summary>
    /// オンからのデータ取得
    /// 《RankingType.Easy_Total,RankingType.Easy_Stage 1刻み》
    /// 結果でイベントハンドラが起動される
    /// </summary>
    public void GetUserRanks(RankingType type) {

        if (RankingEventFunction != null) {     //被参照をnullでない場合
            rankingData = new RankingData[0];
            // Delivers an empty list through the user-rank callback (search type 1).
            CoroutineHandler.StartStaticCoroutine(Wait(WatiTime, 1));
        }
    }
    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize() {
        //なにもしない
    }
    /// <summary>
    /// スコアをサーバにセットする
    /// </summary>
    public bool SetScore(RankingType type, long score) {

        // Nothing is stored anywhere; this implementation always returns false.
        return false;   //セットに成功ならtrue 失敗ならfalse
    }
}

public class CoroutineSample : MonoBehaviour
{
    void Start()
    {
        NullRanking rankingClass = new NullRanking();
    }
}

/// <summary>
/// コルーチン起動用データをもつ
/// </summary>
public class CoroutineHandler : MonoBehaviour
{
    protected static CoroutineHandler m_Instance;    // インスタンス

    /// <summary>
    /// Created on first access as a new GameObject marked DontDestroyOnLoad, so coroutines started
    /// through it keep running across scene loads.
    /// </summary>
    public static CoroutineHandler instance
    {
        get
        {
            if (m_Instance == null){
                GameObject obj = new GameObject("CoroutineHandler");
                DontDestroyOnLoad(obj);
                m_Instance = obj.AddComponent<CoroutineHandler>();
            }
            return m_Instance;
        }
    }

    /// <summary>
    /// Destroying the GameObject stops every coroutine running on it. Once the destroy has
    /// happened, the next access to instance builds a fresh handler.
    /// </summary>
    public void OnDisable()
    {
        //解放する
        if (m_Instance){
            Destroy(m_Instance.gameObject);
        }
    }

    /// <summary>
    /// Static entry point that lets non-MonoBehaviour code such as NullRanking start coroutines. It
    /// returns the Coroutine so the caller can stop it.
    /// </summary>
    public static Coroutine StartStaticCoroutine(System.Collections.IEnumerator coroutine)
    {
        //コルーチンスタート
        return instance.StartCoroutine(coroutine);
    }
}
