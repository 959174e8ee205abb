using UnityEngine;

#if UNITY_PS4
using UnityEngine.UI;
#else
using UnityEngine.UI;
#endif


/// <summary>
/// scoreの数を表示する
/// 
/// </summary>
public class ScoreNumberViewManager : ViewBase<ScoreMenuViewModel>, INumberManager
{

    [SerializeField]
    private GameObject numberProtoType;
    
    [SerializeField]
    private int maxDigit;

    private INumber[] digitList;

    private GameObject[] DigitObjectList;

    private int viewDigit;


    public GameObject NumberProtoType
    {
        get { return numberProtoType; }
        set { numberProtoType = value; }
    }

    public int MaxDigit
    {
        get { return maxDigit; }
        set { maxDigit = value; }
    }

    public INumber[] DigitList
    {
        get
        {
            if(digitList == null)
            {
                digitList = new INumber[maxDigit];
            }
            return digitList;
        }

        set { digitList = value; }
    }


    public bool IsAllReflected
    {
        get
        {
            var res = true;
            foreach (var item in DigitList)
            {
                if (((ScoreNumberView)item).IsReflected == false)
                {
                    res = false;
                    break;
                }
            }

            if (res) return true;
            else return false;
        }
    }

    public void Initialize(int maxDigit)
    {

        DigitObjectList = new GameObject[maxDigit];

        Vector2 size = NumberProtoType.GetComponent<RectTransform>().sizeDelta;
        for (int i = 0; i < maxDigit; i++)
        {
            DigitObjectList[i] = MenuManagerBase.Clone(NumberProtoType);
            DigitList[i] = DigitObjectList[i].GetComponent<INumber>();
            DigitObjectList[i].transform.localPosition = new Vector3(NumberProtoType.transform.localPosition.x - size.x * i, NumberProtoType.transform.localPosition.y);
            DigitList[i].Initialize(i,0);
        }
        NumberProtoType.SetActive(false);
    }

    public void SetDigit(int value)
    {
    }

    protected override bool IsView { get; set; }

    public int ViewDigit
    {
        get { return viewDigit; }
        set { viewDigit = value; }
    }

    public void SetNumber(long value)
    {
        if (value == 0)
        {
            for (int i = 0; i < maxDigit; i++)
            {
                DigitList[i].Value = 0;
            }
            return;
        }

        for (int i = 0; i < maxDigit; i++)
        {
            DigitList[i].Value = value % 10;
            if(DigitList[i].Value != 0)
            {
                ViewDigit = i;
            }
            value /= 10;
        }
    }

    protected override void Start()
    {
        Initialize();
    }

    protected override void Update()
    {
        base.Update();
    }

    public void ImmediateReflectionViewValue()
    {
        for (int i = 0; i < maxDigit; i++)
        {
            ((ScoreNumberView)DigitList[i]).ImmediateReflectionViewValue();
        }
    }

    protected override void Initialize()
    {
        if (IsInitialize) return;
        IsInitialize = true;
        Initialize(MaxDigit);
        for (int i = 0; i < maxDigit; i++)
        {
            ((ScoreNumberView)DigitList[i]).ImmediateReflectionViewValue();
            ((ScoreNumberView)DigitList[i]).SetValue(0);
            ((ScoreNumberView)DigitList[i]).ClearViewValue();
        }


    }

    protected override void Open()
    {
    }

    protected override void Close()
    {
    }

    protected override void UpdateView(object data)
    {
        Initialize();
        SetNumber(ViewModelObject.ViewReference.Score);

        if (ViewModelObject.ViewReference.IsEffectSkip)
        {
            ImmediateReflectionViewValue();
        }
    }
}
