/*
 * Timeline command that writes one value to a named Animator parameter. Do finds the Animator
 * either by a scene path or through the child of the TimeManager's transform at the timeline's
 * ObjectIndex, then scans the controller's parameters. Skip performs the same write, so skipping
 * past the command still leaves the Animator as if it had run.
 */
using UnityEngine;
using ShootingEngine;

public class AnimatorParamObject : CommandObject, ISkippable
{
    [SerializeField]
    private string paramName;       // パラメータ名

    [SerializeField]
    private bool boolParam;

    [SerializeField]
    private float floatParam;

    [SerializeField]
    private int intParam;

    // 空の場合はobjectIndexで見つける
    [SerializeField]
    private string path = string.Empty;
    public string Path
    {
        get { return path; }
        set { path = value; }
    }


    public string ParamName
    {
        get { return paramName; }
        set { paramName = value; }
    }

    public bool BoolParam
    {
        get { return boolParam; }
        set { boolParam = value; }
    }

    public float FloatParam
    {
        get { return floatParam; }
        set { floatParam = value; }
    }

    public int IntParam
    {
        get { return intParam; }
        set { intParam = value; }
    }


    /// <summary>
    /// Which value field gets used depends on the parameter type found at run time, not on which
    /// field was set; a trigger ignores all three.
    /// </summary>
    public override void Do(TimeManager tm, TimeLineObject tlo, int time)
    {
        Animator anim = null;
        if (path != null && path != string.Empty)
        {
            anim = UiUtil.FindComponent<Animator>(path);
        }
        else
        {
            // The child at ObjectIndex is searched on itself first, then among its descendants.
            anim = tm.transform.GetChild(tlo.ObjectIndex).GetComponent<Animator>();
            if (anim == null)
            {
                anim = tm.transform.GetChild(tlo.ObjectIndex).GetComponentInChildren<Animator>();
            }
        }

        int hash = anim.parameterCount;
        // The loop does not stop at the first match and writes to each parameter whose name equals
        // paramName; with no match, nothing is written.
        for (int i = 0; i < hash; i++)
        {
            var param = anim.GetParameter(i);
            if (param.name == paramName)
            {
                switch (param.type)
                {
                    case AnimatorControllerParameterType.Bool:
                        anim.SetBool(param.nameHash, boolParam);
                        break;
                    case AnimatorControllerParameterType.Float:
                        anim.SetFloat(param.nameHash, floatParam);
                        break;
                    case AnimatorControllerParameterType.Int:
                        anim.SetInteger(param.nameHash, intParam);
                        break;
                    case AnimatorControllerParameterType.Trigger:
                        anim.SetTrigger(param.nameHash);
                        break;

                }
            }

        }


    }

    public void Skip(TimeManager tm, TimeLineObject tlo, int time)
    {
        Do(tm, tlo, time);
    }
}
