/*
 * Shows an integer score as a row of digit views, one INumber per decimal digit, with the ones
 * digit at index 0. Initialize builds the digits once, either from existing children of the
 * prototype's parent or by cloning the prototype, and places each one a digit width further left.
 * UpdateScore and UpdateView split the value into digits and push them to the digit views at once.
 * Value holds the last score given to UpdateScore and is what UpdateView redraws.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ランキングスコアナンバー、ナンバーインターフェースを持って数値を扱う
/// </summary>
public class RankingScoreNumberViewManager : ViewBase<RankingWindowViewModel>, INumberManager {

    #region フィールド

    [SerializeField] private Int64 Value;

    [SerializeField] private GameObject numberProtoType;
    [SerializeField] private int maxDigit;
    /// <summary>
    /// Created on first access with maxDigit slots; changing MaxDigit afterwards does not resize
    /// it.
    /// </summary>
    private INumber[] digitList;

    private GameObject[] DigitObjectList;

    #endregion

    #region プロパティ表示メソッド

    /// <summary>
    /// プロトタイプを取得、設定するプロパティ
    /// </summary>
    public GameObject NumberProtoType {
        get {
            return numberProtoType;
        }
        set {
            numberProtoType = value;
        }
    }

    /// <summary>
    /// 最大桁を使う
    /// </summary>
    public int MaxDigit {
        get {
            return maxDigit;
        }
        set {
            maxDigit = value;
        }
    }

    /// <summary>
    /// 桁のリストを使う
    /// </summary>
    public INumber[] DigitList {
        get {
            if (digitList == null)
            {
                digitList = new INumber[maxDigit];
            }


            return digitList;
        }
        set {
            digitList = value;
        }
    }

    /// <summary>
    /// ビューを使用するかのプロパティ
    /// </summary>
    protected override bool IsView { get; set; }
    #endregion

    #region 初期化
    /// <summary>
    /// マネージャーの初期化
    /// </summary>
    /// <param name="maxDigit"></param>
    public void Initialize(int maxDigit) {
        // An inactive prototype means the digit objects already exist, and the children at
        // positions 1 to maxDigit of its parent are used; an active prototype is cloned maxDigit
        // times. Either way the prototype is then deactivated, so later calls take the first path.
        if (NumberProtoType.activeSelf == false)
        {
            DigitObjectList = new GameObject[maxDigit];
            Vector2 digitSize = this.NumberProtoType.GetComponent<RectTransform>().sizeDelta;
            for (int i = 0; i < maxDigit; i++)
            {
                DigitObjectList[i] = NumberProtoType.transform.parent.GetChild(i + 1).gameObject;
                DigitList[i] = DigitObjectList[i].GetComponent<INumber>();
                // Digit i is placed i widths left of the prototype. For example, with width 30 and
                // prototype x 100, digits 0, 1 and 2 go to x 100, 70 and 40, so the ones digit is
                // rightmost.
                DigitObjectList[i].transform.localPosition = new Vector3(NumberProtoType.transform.localPosition.x - digitSize.x * i, NumberProtoType.transform.localPosition.y);
                DigitList[i].Initialize(i, 0);
            }

            NumberProtoType.SetActive(false);
        }
        else
        {

            DigitObjectList = new GameObject[maxDigit];
            Vector2 digitSize = this.NumberProtoType.GetComponent<RectTransform>().sizeDelta;
            for (int i = 0; i < maxDigit; i++)
            {
                DigitObjectList[i] = Clone(NumberProtoType);
                DigitList[i] = DigitObjectList[i].GetComponent<INumber>();
                DigitObjectList[i].transform.localPosition = new Vector3(NumberProtoType.transform.localPosition.x - digitSize.x * i, NumberProtoType.transform.localPosition.y);
                DigitList[i].Initialize(i, 0);
            }

            NumberProtoType.SetActive(false);
        }
    }
    #endregion

    #region 表示メソッド

    /// <summary>
    /// 未実装
    /// </summary>
    /// <param name="value"></param>
    public void SetDigit(int value) {
    }

    /// <summary>
    /// 現在表示しているナンバーの最下位
    /// </summary>
    public int ViewDigit {
        get {
            return viewDigit;
        }
        set {
            viewDigit = value;
        }
    }

    /// <summary>
    /// ナンバーの設定
    /// </summary>
    /// <param name="value"></param>
    public void SetNumber(Int64 value) {
        // Zero puts a 0 in every digit and leaves ViewDigit unchanged.
        if (value == 0)
        {
            for(int i = 0; i < maxDigit; i++)
            {
                DigitList[i].Value = 0;
            }
        }
        else
        {

            // Digits are taken from the least significant end. For example, 305 with maxDigit 4
            // gives 5, 0, 3, 0, and ViewDigit ends at 2, the highest index holding a non-zero
            // digit. Digits beyond maxDigit are dropped.
            for (int i = 0; i < maxDigit; i++)
            {
                DigitList[i].Value = value % 10; ;

                //0以外の値を表示する桁が見つかったので現在表示している桁を変更する
                if (DigitList[i].Value != 0)
                {
                    ViewDigit = i;
                }
                value /= 10;
            }
        }
    }
    #endregion

    /// <summary>
    /// とりあえず処理がないのでオーバーライド
    /// </summary>
    protected override void Start() {
    }

    /// <summary>
    /// 更新処理
    /// </summary>
    protected override void Update() {
        base.Update();
    }

    private int viewDigit;

    #region 使うか微妙なメソッド


    public void ImmediateReflectionViewValue()
    {
        for (int i = 0; i < maxDigit; i++)
        {
            // Every digit has to be a ScoreNumberView; otherwise the cast through object throws.
            var _i = (ScoreNumberView)(object)DigitList[i];
            _i.ImmediateReflectionViewValue();
        }
    }
    #endregion


    #region メニューマネージャーベースから継承したメソッド

    /// <summary>
    /// 初期化
    /// </summary>
    protected override void Initialize() {
        // Both UpdateScore and UpdateView call this first, so the guard keeps the digits from
        // being built more than once.
        if (IsInitialize)
        {
            return;
        }
        IsInitialize = true;

        Initialize(MaxDigit);

        for (int i = 0; i < maxDigit; i++)
        {
            var _i = (ScoreNumberView)(object)DigitList[i];
            _i.ImmediateReflectionViewValue();
            _i.SetValue(0);
            _i.ClearViewValue();
        }
    }

    /// <summary>
    /// 開く
    /// </summary>
    protected override void Open() {}

    /// <summary>
    /// 閉じる
    /// </summary>
    protected override void Close() {}

    /// <summary>
    /// アップデートビュー処理
    /// </summary>
    /// <param name="data"></param>
    protected override void UpdateView(object data) {
        Initialize();
        SetNumber(Value);
        ImmediateReflectionViewValue();
    }

    /// <summary>
    /// スコアの更新
    /// </summary>
    /// <param name="score"></param>
    public void UpdateScore(Int64 score) {
        // Runs first so that the digits exist before the first score is written.
        Initialize();
        Value = score;
        SetNumber(score);
        ImmediateReflectionViewValue();
    }
    #endregion
}
