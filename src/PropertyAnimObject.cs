/*
 * Animates one public property of a component over a timeline command's duration by sampling
 * AnimationCurves through reflection. Do and Skip both resolve the target through GetPropertyInfo.
 * That method finds the type by name, then the GameObject by path or by the timeline's child
 * index, then the component and the property. Do starts a coroutine on the TimeManager that calls
 * ApplyProvertyValues with a normalized time each frame until TimeLength frames' worth of real
 * seconds pass. It then restores the captured original value or applies the curve's end value,
 * while Skip applies the end value at once without a coroutine.
 */
using System;
using System.Reflection;
using System.Collections;
using UnityEngine;
using ShootingEngine;

public class PropertyAnimObject : CommandObject, ISkippable
{
	/// <summary>
	/// Holds one curve per animated channel. For int, float and bool properties only the first
	/// entry is read. For Vector2 and Vector3 properties, entries are matched by propertyName "x",
	/// "y" or "z".
	/// </summary>
	[System.Serializable]
	public class PropertyAnimationInfo
	{
		public string propertyName;
		public AnimationCurve curve;

		/// <summary>
		/// t is the normalized 0..1 time passed in by the animation loop or Skip, so curves are
		/// meant to be authored over that range.
		/// </summary>
		public float GetValue(float t)
		{
			return curve.Evaluate(t);
		}
	}

	[SerializeField] string targetPath;
	[SerializeField] string targetClass;
	[SerializeField] string propertyName;
	/// <summary>
	/// When true, the value read before the animation started is written back after it ends instead
	/// of the curve's final value; Skip does not look at this flag.
	/// </summary>
	[SerializeField] bool restoreValueAtEnd;

	[SerializeField] PropertyAnimationInfo[] animations = new PropertyAnimationInfo[0];

	public string TargetPath {
		get { return targetPath; }
		set { targetPath = value; }
	}

	public string TargetClass {
		get { return targetClass; }
		set { targetClass = value; }
	}

	public string PropertyName {
		get { return propertyName; }
		set { propertyName = value; }
	}

	public override int TimeLength {
		get { return timeLength; }
		set { timeLength = value; }
	}

	public override void Do (TimeManager tm, TimeLineObject tlo, int time)
	{
		Type t;
		object instance;
		PropertyInfo pInfo;

		if (GetPropertyInfo (tm, tlo, out t, out instance, out pInfo)) {
			// The coroutine runs on the TimeManager, not on this command object, so it ends if
			// that component is destroyed or its GameObject is deactivated.
			tm.StartCoroutine (AnimateProperty (instance, t, pInfo));
		}
	}

	private bool GetPropertyInfo (TimeManager tm, TimeLineObject tlo,
		                           out Type t, out object instance, out PropertyInfo pInfo)
	{
		instance = null;
		pInfo = null;

		// First treats the name as a full type name in the assembly that holds GameObject, such as
		// "UnityEngine.Light". Any other name falls back to a scan of every loaded assembly by
		// simple name.
		t = typeof(GameObject).Assembly.GetType (targetClass);
        if (t == null)
        {
            t = GetTypeByClassName(targetClass);
        }

        if (t == null)
        {
			Debug.LogWarningFormat ("PropertyAnimation not found class {0}", targetClass);
            return false;
        }

		GameObject go = null;
		// An empty or null path targets the object this timeline drives, which is the
		// TimeManager's child at the timeline's ObjectIndex.
		if (targetPath == null || 
			targetPath == string.Empty) {
			// 指定がない場合は自身がさ指定オブジェクト
			go = tm.transform.GetChild (tlo.ObjectIndex).gameObject;
		} else {
			go = UiUtil.Find (targetPath);
		}

		if (go == null) {
			Debug.LogWarningFormat ("PropertyAnimation not found taget {0}", targetPath);
			return false;
		}

		// GetComponent(Type) returns the first matching component, so if there are several only
		// that one is animated.
		instance = go.GetComponent (t);
			
		if (instance == null) {
			Debug.LogWarningFormat ("PropertyAnimation not found taget component {0} ({1})", targetPath, targetClass);
			return false;
		}

		// Only public instance properties are found; fields and static members are not.
		pInfo = t.GetProperty (propertyName, BindingFlags.Public | BindingFlags.Instance);
		if (pInfo == null) {
			Debug.LogWarningFormat ("PropertyAnimation not found taget property {0} ({1}.{2})", targetPath, targetClass, propertyName);
			return false;
		}

		return true;
	}

	IEnumerator AnimateProperty (object instance, Type type, PropertyInfo pInfo)
	{
		// Captured once before the first frame so that restoreValueAtEnd can put this value back.
		object backup = pInfo.GetValue (instance, null);

		// TimeLength is in frames; dividing by Fps gives seconds, so 60 frames at 30 fps is 2
		// seconds.
		float tLength = (float)TimeLength / TimeManager.Fps;
		// Real time is used, so the animation runs at the same speed regardless of Time.timeScale.
		float startTime = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup - startTime < tLength) {
			// At 0.5 s into a 2 s animation, t = 0.25. Inside the loop t stays below 1, which is
			// why the final value is applied after the loop.
			float t = (Time.realtimeSinceStartup - startTime) / tLength;
			ApplyProvertyValues (t, instance, type, pInfo);
			yield return null;
		}
		if (restoreValueAtEnd) {
			pInfo.SetValue (instance, backup, null);
		} else {
			ApplyProvertyValues (1.0f, instance, type, pInfo);
		}
	}

	private void ApplyProvertyValues (float t, object instance, Type type, PropertyInfo pInfo)
	{
		if (pInfo.PropertyType == typeof(int)) {
			// int
			float val = animations [0].GetValue (t);
			// The cast truncates toward zero, so a curve value of 2.9 sets 2 and -0.5 sets 0.
			pInfo.SetValue (instance, (int)val, null);
		} else if (pInfo.PropertyType == typeof(float)) {
			// float
			float val = animations [0].GetValue (t);
			pInfo.SetValue (instance, val, null);
		} else if (pInfo.PropertyType == typeof(bool)) {
			// bool
			float val = animations [0].GetValue (t);
			// Any positive curve value means true; zero or a negative value means false.
			pInfo.SetValue (instance, val > 0f ? true : false, null);
		} else if (pInfo.PropertyType == typeof(Vector2)) {
			// Vector2
			Vector2 val = (Vector2)pInfo.GetValue (instance, null);
			// Only components with a matching entry are overwritten, and the rest keep the value
			// just read from the property. If several entries share a letter, the last one in the
			// array wins.
			for (int i = 0; i < animations.Length; ++i) {
				if (animations [i].propertyName == "x") {
					val.x = animations [i].GetValue (t);
				}
				if (animations [i].propertyName == "y") {
					val.y = animations [i].GetValue (t);
				}
			}
			pInfo.SetValue (instance, val, null);
		} else if (pInfo.PropertyType == typeof(Vector3)) {
			// Vector3
			Vector3 val = (Vector3)pInfo.GetValue (instance, null);
			// Works like the Vector2 case with a z channel added; components with no entry keep
			// their current value.
			for (int i = 0; i < animations.Length; ++i) {
				if (animations [i].propertyName == "x") {
					val.x = animations [i].GetValue (t);
				}
				if (animations [i].propertyName == "y") {
					val.y = animations [i].GetValue (t);
				}
				if (animations [i].propertyName == "z") {
					val.z = animations [i].GetValue (t);
				}
			}
			pInfo.SetValue (instance, val, null);
		}
	}

    /// <summary>
    /// アセンブリ内のタイプを検査し、指定された名前のタイプを取得します
    /// </summary>
    /// <param name="className">クラス名</param>
    /// <returns>指定された名前のタイプ。見つからない場合は null。</returns>
    private static Type GetTypeByClassName(string className)
    {
        // Returns the first type whose simple Name matches, in assembly enumeration order.
        // Same-named classes in different namespaces resolve to whichever is met first.
        foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
        {
            foreach (Type t in a.GetTypes())
            {
                if (t.Name == className)
                {
                    return t;
                }
            }
        }

        return null;
    }

    /**
	 * プロパティを固定値に変更する
	 */
    public void Skip (TimeManager tm, TimeLineObject tlo, int time)
	{
		Type t;
		object instance;
		PropertyInfo pInfo;

		if (GetPropertyInfo (tm, tlo, out t, out instance, out pInfo)) {
			// Jumps straight to the curve's end value, t = 1, even when restoreValueAtEnd is set.
			ApplyProvertyValues (1.0f, instance, t, pInfo);
		}
	}
}
