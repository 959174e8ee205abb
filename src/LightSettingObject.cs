/*
 * Changes the scene-wide lighting and fog held in RenderSettings. Do starts four independent
 * DOTween tweens, for ambient intensity, reflection intensity, fog density and fog color. Each one
 * runs from the current RenderSettings value to the stored target over transitionTime seconds, and
 * Do switches fog on or off at once. Skip writes all five targets immediately, giving the state Do
 * reaches when its tweens finish.
 */
using UnityEngine;
using DG.Tweening;
using ShootingEngine;

/// <summary>
/// ライトの設定を行うコマンドクラス
/// </summary>
public class LightSettingObject : CommandObject, ISkippable
{
	/// <summary>ライトの変更にかける時間</summary>
	[SerializeField]
	private float transitionTime;
	/// <summary>ライトの変更にかける時間の取得・設定</summary>
	[SerializeField]
	public float TransitionTime { get { return transitionTime; } set { transitionTime = value; } }

	/// <summary>オブジェクトが受ける環境光の強度</summary>
	[SerializeField]
	private float ambientIntensity;
	/// <summary>オブジェクトが受ける環境光の強度の取得・設定</summary>
	public float AmbientIntensity { get { return ambientIntensity; } set { ambientIntensity = value; } }

	/// <summary>オブジェクトが受ける反射光の強度</summary>
	[SerializeField]
	private float reflectionIntensity;
	/// <summary>オブジェクトが受ける反射光の強度の取得・設定</summary>
	public float ReflectionIntensity { get { return reflectionIntensity; } set { reflectionIntensity = value; } }

	/// <summary>霧の有効化</summary>
	[SerializeField]
	private bool fog;
	/// <summary>霧の有効化の取得・設定</summary>
	public bool FogEnabled { get { return fog; } set { fog = value; } }

	/// <summary>霧の濃さ</summary>
	[SerializeField]
	private float fogDensity;
	/// <summary>霧の濃さの取得・設定</summary>
	public float FogDensity { get { return fogDensity; } set { fogDensity = value; } }

	/// <summary>霧の色</summary>
	[SerializeField]
	private Color fogColor;
	/// <summary>霧の色の取得・設定</summary>
	public Color FogColor { get { return fogColor; } set { fogColor = value; } }

	/// <summary>
	/// コマンド実行
	/// </summary>
	/// <param name="tm">時間管理</param>
	/// <param name="tlo">タイムラインのオブジェクト</param>
	/// <param name="time">時間</param>
	public override void Do(TimeManager tm, TimeLineObject tlo, int time)
	{
		// The fog flag is set at the start rather than tweened, so enabling fog shows it first at
		// the old density and color, and density and color are still tweened when fog is turned
		// off.
		Debug.Log("LightSettingObject.Do()");

		// 環境光強度
		DOTween.To(
			() => { return RenderSettings.ambientIntensity; },
			(value) => { RenderSettings.ambientIntensity = value; },
			ambientIntensity,
			transitionTime);
		
		// 反射強度
		DOTween.To(
			() => { return RenderSettings.reflectionIntensity; },
			(value) => { RenderSettings.reflectionIntensity = value; },
			reflectionIntensity,
			transitionTime);

		// 霧使用
		RenderSettings.fog = fog;

		// 霧の濃さ
		DOTween.To(
			() => { return RenderSettings.fogDensity; },
			(value) => { RenderSettings.fogDensity = value; },
			fogDensity,
			transitionTime);
		
		// 霧の色
		DOTween.To(
			() => { return RenderSettings.fogColor; },
			(color) => { RenderSettings.fogColor = color; },
			fogColor,
			transitionTime);
	}

	/// <summary>
	/// コマンドスキップ
	/// </summary>
	/// <param name="tm">時間管理</param>
	/// <param name="tlo">タイムラインのオブジェクト</param>
	/// <param name="time">再生中の時刻</param>
	public void Skip(TimeManager tm, TimeLineObject tlo, int time)
	{
		// Direct assignment ignores transitionTime; a value of 3 seconds makes no difference here,
		// as all five settings are final on this frame.
		Debug.Log("LightSettingObject.Skip()");

		// 環境光強度を即座に反映
		RenderSettings.ambientIntensity = ambientIntensity;
		// 反射強度を即座に反映
		RenderSettings.reflectionIntensity = reflectionIntensity;
		// 即座に反映
		RenderSettings.fog = fog;
		// 即座に反映
		RenderSettings.fogDensity = fogDensity;
		// 即座に反映
		RenderSettings.fogColor = fogColor;
	}
}
