/*
 * Moves one spotlight at a fixed scene path toward a configured range, spot angle and intensity.
 * Do eases there over transitionTime seconds with DOTween, while Skip sets the values at once. A
 * configured value of zero stands for the light's initial value. Both methods record those initial
 * values into static fields on the first run, while initRange is still zero, and every instance
 * shares them.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class SpotLightObject : ShootingEngine.CommandObject, ShootingEngine.ISkippable
{
    [SerializeField]
    private float range;		// Spotlightの範囲距離

    [SerializeField]
    private float spotAngle;		//Spotlightの範囲角度

    [SerializeField]
    private float intensity;		//spotlightの明るさ

    [SerializeField]
    private float transitionTime = 0.5f;    //変わるのにかかる時間

    /// <summary>
    /// Static fields, so the first recording is shared by all spotlight commands; a zero range
    /// means nothing has been recorded yet.
    /// </summary>
    private static float initRange = 0;	// Spotlightの範囲距離の初期値
    private static float initSpotAngle = 0;    //Spotlightの範囲角度の初期値
    private static float initIntensity = 0;    //Spotlightの明るさの初期値

    public float Range
    {
        get
        {
            return range;
        }

        set
        {
            range = value;
        }
    }

    public float SpotAngle
    {
        get
        {
            return spotAngle;
        }

        set
        {
            spotAngle = value;
        }
    }

    public float Intensity
    {
        get
        {
            return intensity;
        }

        set
        {
            intensity = value;
        }
    }

    public float TransitionTime
    {
        get
        {
            return transitionTime;
        }

        set
        {
            transitionTime = value;
        }
    }

    public override void Do (ShootingEngine.TimeManager tm, ShootingEngine.TimeLineObject tlo, int time)
	{
		// The command needs an object with a Light component at this path to exist when it runs.
		Light light = UiUtil.Find("Mission2:PlayerEnvironment/Spotlight").GetComponent<Light>();

        //一度だけ初期値を記録にいたす
        if (initRange == 0)
        {
            // The check looks only at the range. If the light's own initial range is zero, all
            // three values are read again on every run.
            initRange = light.range;
            initSpotAngle = light.spotAngle;
            initIntensity = light.intensity;
        }


        //Tweenアニメーションをかけて値を変更します
        DOTween.To(() => light.range,
            val => light.range = val,
			range == 0 ? initRange : range, transitionTime).SetEase(Ease.InOutQuart);
        // Each tween starts from the light's current value and eases with InOutQuart. For example,
        // a range going from 10 to 20 with transitionTime 0.5 eases over half a second.
        DOTween.To(() => light.spotAngle,
            val => light.spotAngle = val,
            spotAngle == 0 ? initSpotAngle : spotAngle,
            transitionTime).SetEase(Ease.InOutQuart);
        // DOIntensity is DOTween's shortcut for a Light; a zero intensity falls back to the
        // recorded initial intensity.
        light.DOIntensity(intensity == 0 ? initIntensity : intensity, transitionTime).SetEase(Ease.InOutQuart);
    }


	public void Skip (ShootingEngine.TimeManager tm, ShootingEngine.TimeLineObject tlo, int time)
	{
		Light light = UiUtil.Find("Mission2:PlayerEnvironment/Spotlight").GetComponent<Light>();

		if (initRange == 0)
		{
			initRange = light.range;
			initSpotAngle = light.spotAngle;
			initIntensity = light.intensity;
		}

		// Sets the same targets with no easing, leaving the light where the tweens in Do would
		// finish.
		light.range = range == 0 ? initRange : range;
		light.spotAngle = spotAngle == 0 ? initSpotAngle : spotAngle;
		light.intensity = intensity == 0 ? initIntensity : intensity;
	}
}
