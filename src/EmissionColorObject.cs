/*
 * Changes the emission color of one material on a timeline object's model, either gradually or at
 * once. Do and Skip both find the model as the child of the TimeManager's transform at the
 * timeline object's ObjectIndex. They take the materialIndex-th material of the first Renderer in
 * that child's hierarchy and ask GetPropertyNameId for the _EmissionColor ID. Do then tweens from
 * the current color to the target with DOTween, while Skip writes the target at once, so a skipped
 * timeline ends in the same color.
 */
using UnityEngine;
using DG.Tweening;
using ShootingEngine;

/// <summary>
/// タイムラインのコマンドオブジェクト[発光色の設定]
/// </summary>
public class EmissionColorObject : CommandObject, ISkippable
{
    /// <summary>マテリアルのインデックス</summary>
    [SerializeField]
    private int materialIndex;
    /// <summary>マテリアルのインデックスの取得・設定</summary>
    public int MaterialIndex { get { return materialIndex; } set { materialIndex = value; } }

    /// <summary>色</summary>
    [SerializeField]
    private Color color;
    /// <summary>色の取得・設定</summary>
    public Color Color { get { return color; } set { color = value; } }

    /// <summary>色に対する乗算値</summary>
    [SerializeField]
    private float colorMultiplier;
    /// <summary>色に対する乗算値の取得・設定</summary>
    public float ColorMultiplier { get { return colorMultiplier; } set { colorMultiplier = value; } }

    /// <summary>色の変更にかける時間</summary>
    [SerializeField]
    private float tweenTime;
    /// <summary>色の変更にかける時間の取得・設定</summary>
    public float TweenTime { get { return tweenTime; } set { tweenTime = value; } }

    /// <summary>
	/// コマンド実行
	/// </summary>
	/// <param name="tm">時間管理</param>
	/// <param name="tlo">タイムラインのオブジェクト</param>
	/// <param name="time">再生中の時刻</param>
	public override void Do(TimeManager tm, TimeLineObject tlo, int time)
	{
		// マテリアルの取得
		var material = tm.transform.GetChild(tlo.ObjectIndex).GetComponentInChildren<Renderer>().materials[materialIndex];

		// プロパティ IDの取得
		var nameId = GetPropertyNameId(material);
		
		// A 0 ID means the shader has no _EmissionColor, so the material is left alone. Unity's
		// Color times float scales all four channels, so color (1, 0.5, 0, 1) with colorMultiplier
		// 2 targets (2, 1, 0, 2), reached linearly over tweenTime seconds.
		if ((nameId != 0) && material.HasProperty(nameId))
		{
			// 新しい値を計算
			var newEmissionColor = color * colorMultiplier;

			// Tween動作の開始
			DOTween.To(() =>
			{
				// 現在の値
				return material.GetColor(nameId);

			}, (value) =>
			{
				// 新しい値
				material.SetColor(nameId, value);

				// Each tween step writes the interpolated color and logs it.
				Debug.Log(value.ToString());
			}, (Color)newEmissionColor, tweenTime).SetEase(Ease.Linear);    
		}
	}

    /// <summary>
	/// コマンドスキップ
	/// </summary>
	/// <param name="tm">時間管理</param>
	/// <param name="tlo">タイムラインのオブジェクト</param>
	/// <param name="time">再生中の時刻</param>
	public void Skip(TimeManager tm, TimeLineObject tlo, int time)
	{
		// マテリアルの取得
		var material = tm.transform.GetChild(tlo.ObjectIndex).GetComponentInChildren<Renderer>().materials[materialIndex];

		// プロパティ IDの取得
		var nameId = GetPropertyNameId(material);

		if (nameId != 0)
		{
			// 新しい値を計算
			var newEmissionColor = color * colorMultiplier;

			// 値の変更
			material.SetColor(nameId, newEmissionColor);
		}
	}

	/// <summary>
	/// マテリアルのプロパティのID取得
	/// </summary>
	/// <param name="m">色の変更対象のマテリアル</param>
	/// <returns>色のプロパティのID</returns>
	private int GetPropertyNameId(Material m)
	{
		// The keyword is switched on before the property check, so it stays enabled on the
		// material even when 0 is returned.
		m.EnableKeyword("_EMISSION");

		// IDの決定
		var nameId = Shader.PropertyToID("_EmissionColor");

		// Shaderに色を制御するプロパティがない場合は、処理しない
		if (!m.HasProperty(nameId))
		{
			// 0 is the value both callers test for to skip the color change.
			return 0;
		}

		return nameId;
	}
}
