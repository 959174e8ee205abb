/*
 * Builds on a generic InputManager to set the game's default bindings for the mouse, the keyboard
 * and the first game pad. It also turns directional keys into a digital movement axis. Start runs
 * the base setup before assigning the defaults.
 */
using UnityEngine;

public class StgInput : InputManager<InputGroup, InputKeys, StgInput>
{
    public static string SaveKey { get { return "ImputManager"; } }

    public override void Start()
    {
        base.Start();
        SetDefaultKeyAssign();
    }
    public void SetDefaultKeyAssign()
    {
        // Mouse0 serves both Fire1 and Submit, and Mouse1 serves both ChangeWeapon and Cancel; the
        // mouse gets no directions and no Pause.
        AssignKey(InputGroup.Mouse, InputKeys.Fire1, "Mouse0");
        AssignKey(InputGroup.Mouse, InputKeys.ChangeWeapon, "Mouse1");
        AssignKey(InputGroup.Mouse, InputKeys.Boost, "Mouse2");
        AssignKey(InputGroup.Mouse, InputKeys.Submit, "Mouse0");
        AssignKey(InputGroup.Mouse, InputKeys.Cancel, "Mouse1");

        AssignKey(InputGroup.Keyboard, InputKeys.Fire1, "Z");
        AssignKey(InputGroup.Keyboard, InputKeys.ChangeWeapon, "X");
        AssignKey(InputGroup.Keyboard, InputKeys.Boost, "Space");
        // Escape is bound to both Pause and Cancel.
        AssignKey(InputGroup.Keyboard, InputKeys.Pause, "Escape");
        AssignKey(InputGroup.Keyboard, InputKeys.Submit, "Return");
        AssignKey(InputGroup.Keyboard, InputKeys.Cancel, "Escape");
        AssignKey(InputGroup.Keyboard, InputKeys.Up, "W");
        AssignKey(InputGroup.Keyboard, InputKeys.Down, "S");
        AssignKey(InputGroup.Keyboard, InputKeys.Left, "A");
        AssignKey(InputGroup.Keyboard, InputKeys.Right, "D");

        AssignKey(InputGroup.GamePad1, InputKeys.Fire1, "RB2");
        AssignKey(InputGroup.GamePad1, InputKeys.ChangeWeapon, "RB");
        AssignKey(InputGroup.GamePad1, InputKeys.Boost, "LB2");
        AssignKey(InputGroup.GamePad1, InputKeys.Pause, "Pause");
        AssignKey(InputGroup.GamePad1, InputKeys.Submit, "A");
        AssignKey(InputGroup.GamePad1, InputKeys.Cancel, "B");
        AssignKey(InputGroup.GamePad1, InputKeys.Up, "Up");
        AssignKey(InputGroup.GamePad1, InputKeys.Down, "Down");
        AssignKey(InputGroup.GamePad1, InputKeys.Left, "Left");
        AssignKey(InputGroup.GamePad1, InputKeys.Right, "Right");
    }

    public override Vector2 GetAxis()
    {
        // Each component starts from the base axis and is forced to 1 or -1 only when exactly one
        // key of its pair is held. With both keys or neither held, the base value stays; for
        // example, holding Up and Down leaves y as the base returned.
        Vector2 axis = base.GetAxis();
        if (GetKey(InputKeys.Up) && !GetKey(InputKeys.Down)) { axis.y = 1f; }
        if (!GetKey(InputKeys.Up) && GetKey(InputKeys.Down)) { axis.y = -1f; }
        if (GetKey(InputKeys.Left) && !GetKey(InputKeys.Right)) { axis.x = -1f; }
        if (!GetKey(InputKeys.Left) && GetKey(InputKeys.Right)) { axis.x = 1f; }
        return axis;
    }

    /// <summary>
    /// Indices follow the enum declaration order, so reordering InputKeys or InputGroup changes
    /// which slot each value maps to.
    /// </summary>
    protected override int KeyToIndex(InputKeys key) { return (int)key; }
    protected override int GroupToIndex(InputGroup grp) { return (int)grp; }

    /// <summary>
    /// Only GamePad1 is reported as rewired; every other group returns false.
    /// </summary>
    protected override bool IsGroupRewired(int grpIndex)
    {
        return grpIndex == (int)InputGroup.GamePad1;
    }
}
