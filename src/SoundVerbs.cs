/// <summary>
/// サウンド用動詞.
/// </summary>
public enum SoundVerbs
{
	/// <summary>
	/// None is 0 and is therefore the value of an unset verb.
	/// </summary>
	None,
	Shot,	//!< ショット.
	Damage,	//!< ダメージ.
	Cry,	//!< 悲鳴.
	Move,	//!< 移動.
	Die,	//!< 破壊.
	Falling,//!< 落下.
	Landing,//!< 落下完了.
	ChangeWeapon,//!< 武器選択画面を開いた
	Dash,	//!< ダッシュ
	Charge,	//!< チャージ
	ChargeEnd,	//!< チャージ終了

    Step,       //!< プレイヤーの歩行
    Step2,   //!< プレイヤーの歩行2

};
