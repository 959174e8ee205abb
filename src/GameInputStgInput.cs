/*
 * Sets up the game's input on top of the generic InputManager. Start runs the base setup, then
 * installs default bindings for the mouse, keyboard and first gamepad, and finally lets the saved
 * settings override them. GetAxis lays digital direction keys over the inherited axis. The
 * explicit IGameInput members forward to the inherited input methods, so the singleton can also be
 * used through that interface.
 */
using UnityEngine;

/// <summary>
/// Callbacks on this component run before those of scripts at the default order 0.
/// </summary>
[DefaultExecutionOrder(-2)]
public class GameInputStgInput : InputManager<InputGroup, InputKeys, GameInputStgInput>, IGameInput
{
	public static string SaveKey { get { return "ImputManager"; } }

	/// <summary>
	/// Defaults are assigned after base.Start, so they replace anything base.Start set for these
	/// keys; the saved assignment then goes over them.
	/// </summary>
	public override void Start()
	{
		base.Start();
		SetDefaultKeyAssign();
		Singleton<SaveData>.Instance.ApplyKeySettings();
	}
	public void SetDefaultKeyAssign()
	{
		// Mouse0 serves both Fire1 and Submit, and Mouse1 serves both ChangeWeapon and Cancel, so
		// one button works in gameplay and in menus. The same happens below with Escape on the
		// keyboard, which is both Pause and Cancel.
		AssignKey(InputGroup.Mouse,InputKeys.Fire1,"Mouse0");
		AssignKey(InputGroup.Mouse, InputKeys.ChangeWeapon, "Mouse1");
		AssignKey(InputGroup.Mouse, InputKeys.Boost, "Mouse2");
		AssignKey(InputGroup.Mouse, InputKeys.Submit, "Mouse0");
		AssignKey(InputGroup.Mouse, InputKeys.Cancel, "Mouse1");

		AssignKey(InputGroup.Keyboard,InputKeys.Fire1,"Z");
		AssignKey(InputGroup.Keyboard,InputKeys.ChangeWeapon,"X");
		AssignKey(InputGroup.Keyboard,InputKeys.Boost,"Space");
		AssignKey(InputGroup.Keyboard,InputKeys.Pause,"Escape");
		AssignKey(InputGroup.Keyboard, InputKeys.Submit, "Return");
		AssignKey(InputGroup.Keyboard, InputKeys.Cancel, "Escape");
		AssignKey(InputGroup.Keyboard, InputKeys.Up, "W");
		AssignKey(InputGroup.Keyboard, InputKeys.Down, "S");
		AssignKey(InputGroup.Keyboard, InputKeys.Left, "A");
		AssignKey(InputGroup.Keyboard, InputKeys.Right, "D");

		AssignKey(InputGroup.GamePad1,InputKeys.Fire1,"RB2");
		AssignKey(InputGroup.GamePad1,InputKeys.ChangeWeapon,"RB");
		AssignKey(InputGroup.GamePad1,InputKeys.Boost,"LB2");
		AssignKey(InputGroup.GamePad1,InputKeys.Pause,"Pause");
		AssignKey(InputGroup.GamePad1, InputKeys.Submit, "A");
		AssignKey(InputGroup.GamePad1, InputKeys.Cancel, "B");
		AssignKey(InputGroup.GamePad1, InputKeys.Up, "Up");
		AssignKey(InputGroup.GamePad1, InputKeys.Down, "Down");
		AssignKey(InputGroup.GamePad1, InputKeys.Left, "Left");
		AssignKey(InputGroup.GamePad1, InputKeys.Right, "Right");
	}

	public override Vector2 GetAxis()
	{
		var axis = base.GetAxis();

		// A direction is forced to full only when exactly one key of its pair is held. With both
		// keys or neither held, the base axis value passes through. Example: Up held alone gives y
		// = 1 even if the stick reads 0.3.
		if(GetKey(InputKeys.Up) && !GetKey(InputKeys.Down)){
			axis.y = 1.0f;
		}
		if(!GetKey(InputKeys.Up) && GetKey(InputKeys.Down)){
			axis.y = -1.0f;
		}
		if(GetKey(InputKeys.Left) && !GetKey(InputKeys.Right)){
			axis.x = -1.0f;
		}
		if(!GetKey(InputKeys.Left) && GetKey(InputKeys.Right)){
			axis.x = 1.0f;
		}

		return axis;
	}

	/// <summary>
	/// Assignment slots are indexed by the enum's underlying value, so reordering InputKeys or
	/// InputGroup changes which slot each key reads.
	/// </summary>
	protected override int KeyToIndex(InputKeys key)
	{
		return (int)key;
	}

	protected override int GroupToIndex(InputGroup grp)
	{
		return (int)grp;
	}

	// インターフェイス用

	IGameInput IGameInput.Instance{
		get{ return Instance; }
	}
	/// <summary>
	/// The id is fixed at 0, and values assigned to it are discarded.
	/// </summary>
	public int PlayerId { get { return 0; } set { } }

	int IGameInput.KeyToIndex(InputKeys key)
	{
		return (int)key;
	}

	int IGameInput.GroupToIndex(InputGroup grp)
	{
		return (int)grp;
	}

	public InputKeys GetAnyGameKey()
	{
		// Checks keys in ascending enum value order and returns the first one held. If none is
		// held, it returns None.
		foreach (var key in System.Enum.GetValues(typeof(InputKeys))) {
			if (GetKey((InputKeys)key)){
				return (InputKeys)key;
			}
		}

		return InputKeys.None;
	}

	void IGameInput.SetKeyDown(InputKeys key)
	{
		SetKeyDown(key);
	}

	/// <summary>
	/// Exposes the raw per-group binding table; setting it replaces the whole table.
	/// </summary>
	string[][] IGameInput.Assign {
		get { return Assign; }
		set { Assign = value; }
	}

	bool IGameInput.GetKey(InputKeys key)
	{
		return GetKey(key);
	}

	bool IGameInput.GetKeyDown(InputKeys key)
	{
		return GetKeyDown(key);
	}

	bool IGameInput.GetKeyUp(InputKeys key)
	{
		return GetKeyUp(key);
	}

	Vector2 IGameInput.GetMoveAxis()
	{
		return GetMoveAxis();
	}

	void IGameInput.ClearKeyStates()
	{
		ClearKeyStates();
	}

	void IGameInput.SetKeyPressed(InputKeys key)
	{
		SetKeyPressed(key);
	}

	string IGameInput.GetAnyGamePadKey()
	{
		return GetAnyGamePadKey();
	}
}
