/*
 * Shows one volume meter as a row of cloned images, enabling only the first Value of them.
 * Initialize clones the prototype MaxMeter times in sibling order and hides it. UpdateView reads
 * the view model's MeterValue for this panel's Type and passes it to SetValue. SetValue clamps the
 * value, toggles the images and fires the Animator trigger "RightArrow" or "LeftArrow" when the
 * value rose or fell.
 */
using UnityEngine;
using UnityEngine.UI;


// ゲージ表示
public class MeterPanelView : ViewBase< GameSettingWindowViewModel >, IMeterManager
{

	/// <summary>
	/// Must be set before MeterList is first read, because the array is sized once from it.
	/// </summary>
	[ SerializeField ] int maxMeter;		// ゲージの総数
	GameObject[] meterList = null;		// ゲージオブジェクトのリスト

	[ SerializeField ] GameObject meterProtoType = null;		// ゲージオブジェクトの元(プレハブ)
	[ SerializeField ] GameSettingWindowViewModel.ViewReferenceData.Meter type = GameSettingWindowViewModel.ViewReferenceData.Meter.Total;
															// メーターの種類

	// 初期化
	protected override void Initialize()
	{
		base.Initialize();
		// ゲージオブジェクト生成
		InitializeMeter( MaxMeter );
	}

	// ゲージの最大値として扱っている個数のget/set
	public int MaxMeter { get{ return maxMeter; } set{ this.maxMeter = value; } }

	// ゲージオブジェクトのリストのget/set
	public GameObject[] MeterList { get{ 
		if( meterList == null )
		{
			meterList = new GameObject[ MaxMeter ];
		}
			return meterList; }
		// Writes are ignored; the array is only created lazily by the getter.
		set{}
	}

	// ゲージオブジェクトの元(プレハブ)のget/set
	public GameObject ItemText 
	{ 
		get{ return meterProtoType; }
		set{ meterProtoType = value; }
	}

	public GameSettingWindowViewModel.ViewReferenceData.Meter Type
	{
		get { return type; }
		set { type = value; }
	}

    // 表示桁数を変更
	public void SetDigit( int value )
    {
    }

	// ゲージの値変更
	public void SetValue( int value )
	{
		// 数値が負の値の場合は0に補正する
		if( value < 0 )
		{
			value = 0;
		}
		// ゲージ数以上だったらゲージ数に補正
		if( MeterList.Length <= value )
		{
			// Values at or above the image count are clamped to that count. For example, 12 with
			// 10 images becomes 10, and every image is shown.
			value = this.MeterList.Length;
		}

		// 値情報更新
		this.Value = value;


		// 値の数だけゲージを表示する
		for( int i = 0 ; i < MeterList.Length ; i++ )
		{
			if( i < Value )
			{
				MeterList[ i ].GetComponent< Image >().enabled = true;		// 値ぶんのゲージを表示
			}
			else
			{
				MeterList[ i ].GetComponent< Image >().enabled = false;		// 残りのゲージは非表示
			}
		}

		// 値が増えたら右矢印のアニメーション
		if( OldValue < Value )
		{
			// OldValue starts at 0, so the first value above 0 also fires RightArrow.
			this.ArrowAnimator.SetTrigger( "RightArrow" );

		}

		// 値が減ったら左矢印のアニメーション
		if( Value < OldValue )
		{
			this.ArrowAnimator.SetTrigger( "LeftArrow" );

		}

		// 今回の値を保存
		OldValue = Value;

	}
	private int OldValue = 0;
	private int Value = 0;


    // メーターの初期化処理
    public void InitializeMeter( int maxDigit )
    {
		// Clone i goes to sibling index startindex + i. Each insertion pushes the prototype
		// further down, so the clones end up in order ahead of it.
		int startindex = this.ItemText.transform.GetSiblingIndex();
	

		// メニューの設定値
		for( int i = 0; i < maxDigit; i++ )
        {
			// プロトタイプを複製
            GameObject clone = MenuManagerBase.Clone( this.ItemText );

			// プロトタイプのインデックスに合わせて並べる
			clone.transform.SetSiblingIndex( startindex + i );


            // 複製したオブジェクトをゲージの配列に格納
            MeterList[ i ] = clone;

        }


		// プロトタイプは非表示
		this.ItemText.SetActive( false );

    }


	/// <summary>
	/// Writes are ignored, so visibility here comes only from the base field.
	/// </summary>
	protected override bool IsView { 
		get{ return isView; }
		set{}
	}

    // ビューを更新
    protected override void UpdateView( object data )
    {
        // The meter is picked by Type, which InitializePanel sets from each row's MeterType.
        SetValue( this.ViewModelObject.ViewReference.MeterValue[(int)this.Type ] );
    }

	private Animator arrowAnimator = null;
	
	private Animator ArrowAnimator
	{
		get
		{
			if( null == arrowAnimator )
			{
				arrowAnimator = GetComponent<Animator>();
			}
			return arrowAnimator;
		}
	}
		
}
