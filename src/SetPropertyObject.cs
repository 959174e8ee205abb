/*
 * Sets one public int, float or bool property of a component to a fixed value when its timeline
 * command runs. Do finds the type by name, then the GameObject by path or by the timeline's child
 * index, then the component and the property. It logs a warning and stops at the first step that
 * fails. Skip repeats Do, so the value is also set when the timeline is skipped.
 */
using System;
using System.Reflection;
using UnityEngine;

/**
 * 単純に指定したオブジェクトのプロパティを指定値に変更
 */
public class SetPropertyObject : ShootingEngine.CommandObject, ShootingEngine.ISkippable
{
	[SerializeField] string targetPath;
	[SerializeField] string targetClass;
	[SerializeField] string propertyName;

	[SerializeField] bool boolValue;
	[SerializeField] int intValue;
	[SerializeField] float floatValue;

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

	public bool BoolValue {
		get { return boolValue; }
		set { boolValue = value; }
	}
	public int IntValue {
		get { return intValue; }
		set { intValue = value; }
	}
	public float FloatValue {
		get { return floatValue; }
		set { floatValue = value; }
	}


	public override void Do (ShootingEngine.TimeManager tm, ShootingEngine.TimeLineObject tlo, int time)
	{
		// Tries the name as a full type name in the assembly that holds GameObject, then falls
		// back to a scan of all loaded assemblies by simple name.
		Type t = typeof(GameObject).Assembly.GetType (targetClass);
		if (t == null)
		{
			t = GetTypeByClassName(targetClass);
		}

		if (t == null)
		{
			Debug.LogWarningFormat ("PropertyAnimation not found class {0}", targetClass);
			return;
		}

		GameObject go = null;
		// An empty or null path targets the TimeManager's child at this timeline's ObjectIndex.
		if (targetPath == null || 
			targetPath == string.Empty) {
			// 指定がない場合は自身がさ指定オブジェクト
			go = tm.transform.GetChild (tlo.ObjectIndex).gameObject;
		} else {
			go = UiUtil.Find (targetPath);
		}

		if (go == null) {
			Debug.LogWarningFormat ("PropertyAnimation not found taget {0}", targetPath);
			return;
		}

		object instance = go.GetComponent (t);
		if (instance == null) {
			Debug.LogWarningFormat ("PropertyAnimation not found taget component {0} ({1})", targetPath,targetClass);
			return;
		}

		// Only public instance properties are searched.
		PropertyInfo pInfo = t.GetProperty (propertyName, BindingFlags.Public | BindingFlags.Instance);
		if (pInfo == null) {
			Debug.LogWarningFormat ("PropertyAnimation not found taget property {0} ({1}.{2})", targetPath, targetClass, propertyName);
			return;
		}

		// The property's type selects which stored value is written. A property of any other type
		// is left unchanged, with no warning.
		if (pInfo.PropertyType == typeof(int)) {
			// int
			pInfo.SetValue (instance, intValue, null);
		} else if (pInfo.PropertyType == typeof(float)) {
			// float
			pInfo.SetValue (instance, floatValue, null);
		} else if (pInfo.PropertyType == typeof(bool)) {
			// bool
			pInfo.SetValue (instance, boolValue, null);
		}
	}

    /// <summary>
    /// アセンブリ内のタイプを検査し、指定された名前のタイプを取得します
    /// </summary>
    /// <param name="className">クラス名</param>
    /// <returns>指定された名前のタイプ。見つからない場合は null。</returns>
    private static Type GetTypeByClassName(string className)
    {
        foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
        {
            foreach (Type t in a.GetTypes())
            {
                // The first matching simple name across all assemblies wins, so a same-named class
                // in another namespace may be picked.
                if (t.Name == className)
                {
                    return t;
                }
            }
        }

        return null;
    }

    /**
	 * 念のため設定をしておく
	 */
    public void Skip(ShootingEngine.TimeManager tm, ShootingEngine.TimeLineObject tlo, int time)
	{
		Do (tm, tlo, time);
	}
}
