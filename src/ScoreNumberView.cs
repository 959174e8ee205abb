using UnityEngine;
using System.Collections.Generic;
using System.Collections;



#if UNITY_PS4
using UnityEngine.UI;
#else
using UnityEngine.UI;
#endif

public class ScoreNumberView : MonoBehaviour, INumber
{
    [SerializeField]
    private Image ImageCast;

    [SerializeField]
    private Sprite[] SpriteList = new Sprite[10];

    [SerializeField]
    private float WaitTime = 1.0f;
    
    private int digit;

    [SerializeField]
    private long val;

    private bool isView = false;


    [SerializeField]
    private INumberManager parentManager;

    private long ViewValue = 0;

    private bool IsRunning = false;

    public int Digit
    {
        get
        {
            return digit;
        }

        set
        {
            digit = value;
        }
    }

    public long Value
    {
        get
        {
            return val;
        }

        set
        {
            IsReflected = false;
            val = value;
        }

    }

    public bool IsView
    {                  
        get { return isView; }

        set { isView = value; }
    }

    public INumberManager ParentManager
    {
        get
        {
            if(parentManager == null)
            {
                parentManager = transform.parent.GetComponent<INumberManager>();
            }
            return parentManager;

        }
        set { parentManager = value; }
    }

    public bool IsReflected
    {
        get;
        set;
    }

    public void Initialize(int digit,long value)
    {
        Value = value;
        ViewValue = 0;
        Digit = digit;
        IsReflected = true;
    }

    public void SetDigit(int value)
    {
        Digit = value;
    }

    public void SetValue(long value)
    {
        IsReflected = false;
        Value = value;
    }


    void Start()
    {
    }

    void Update()
    {
        if(IsRunning == false && IsReflectedLow() == true)
        {
            StartCoroutine("NumberUpdate");
        }
    }

    public IEnumerator NumberUpdate()
    {
        if (IsRunning) yield break;

        IsRunning = true;

        if (Value == 0 && Digit != 0)
        {
            ViewValue = Value;
            SetSprite();
        }else
        { 
            while (true)
            {
                if (ViewValue == Value)
                {
                    SetSprite();
                    break;
                }

                if (ViewValue < Value)
                {
                    ViewValue++;
                }

                if (Value < ViewValue)
                {
                    ViewValue--;
                }
                SetSprite();
                yield return new WaitForSeconds(WaitTime);
            }
        }
        IsReflected = true;
        IsRunning = false;
        yield break;
    }

    void UpdateView(object data)
    {
    }

    bool IsReflectedLow()
    {
        if (Digit == 0)
            return true;

        var son = ParentManager.DigitList[Digit - 1] as ScoreNumberView;
        return son.IsReflected;
    }

    public void ImmediateReflectionViewValue()
    {
        if(IsRunning)
        {
            StopCoroutine(NumberUpdate());
            IsRunning = false;
        }

        ViewValue = Value;
        SetSprite();
        IsReflected = true;
    }

    public void ClearViewValue()
    {
        Value = 0;
        ViewValue = 0;
        SetSprite();
    }

    public void SetSprite()
    {
        if (Value == 0 && ParentManager.ViewDigit <= Digit && Digit != 0)
        {
            ImageCast.enabled = false;
        }else
        {
            ImageCast.enabled = true;
            ImageCast.sprite = SpriteList[ViewValue];
        }
    }
}
