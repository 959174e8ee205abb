using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Key input by action: every key of every group has an assigned name, and an action is held when
/// the assigned name of any group is held. Groups for which IsGroupRewired is true are read as
/// pad element names through Rewired; the others as engine key names (KeyCode names such as "Z",
/// "Return", "Mouse0"). States are taken once per frame in Update; a script may force a key down or
/// held for the rest of the frame.
/// </summary>
public abstract class InputManager<TGroup, TKey, TSelf> : SingletonMonoBehaviour<TSelf>
	where TGroup : struct
	where TKey : struct
	where TSelf : InputManager<TGroup, TKey, TSelf>
{
	/// <summary>Single player: the pad of Rewired player 0.</summary>
	private const int RewiredPlayerId = 0;

	private static readonly string[] padDirectionKeys = { "Up", "Down", "Left", "Right" };
	private static KeyCode[] keyboardKeys;
	private static readonly Dictionary<string, KeyCode> keyCodes = new Dictionary<string, KeyCode>();

	private string[][] assign;
	private bool[] pressed;
	private bool[] down;
	private bool[] up;
	private bool[] padGroups;

	/// <summary>
	/// The assignment table, row GroupToIndex, column KeyToIndex. Getting gives the live table;
	/// setting copies the given names into it (missing cells keep their names).
	/// </summary>
	public string[][] Assign
	{
		get
		{
			Prepare();
			return assign;
		}
		set
		{
			Prepare();
			if (value == null)
			{
				return;
			}
			for (int g = 0; g < assign.Length && g < value.Length; g++)
			{
				if (value[g] == null)
				{
					continue;
				}
				for (int k = 0; k < assign[g].Length && k < value[g].Length; k++)
				{
					assign[g][k] = value[g][k] ?? string.Empty;
				}
			}
		}
	}

	protected abstract int KeyToIndex(TKey key);
	protected abstract int GroupToIndex(TGroup grp);

	/// <summary>
	/// Whether the group is a pad read through Rewired. By default the groups named "GamePad…" are
	/// (pad element names are assigned to them); the others are keyboard and mouse.
	/// </summary>
	protected virtual bool IsGroupRewired(int grp)
	{
		Prepare();
		return grp >= 0 && grp < padGroups.Length && padGroups[grp];
	}

	protected override void Awake()
	{
		base.Awake();
		Prepare();
	}

	public virtual void Start()
	{
		Prepare();
	}

	protected virtual void Update()
	{
		Prepare();
		for (int k = 0; k < pressed.Length; k++)
		{
			bool now = false;
			for (int g = 0; g < assign.Length && !now; g++)
			{
				now = IsHeld(g, assign[g][k]);
			}
			down[k] = now && !pressed[k];
			up[k] = !now && pressed[k];
			pressed[k] = now;
		}
	}

	public bool GetKey(TKey key)
	{
		int i = Index(key);
		return i >= 0 && pressed[i];
	}

	public bool GetKeyDown(TKey key)
	{
		int i = Index(key);
		return i >= 0 && down[i];
	}

	public bool GetKeyUp(TKey key)
	{
		int i = Index(key);
		return i >= 0 && up[i];
	}

	/// <summary>Makes the key count as just pressed (and held) for the rest of this frame.</summary>
	public void SetKeyDown(TKey key)
	{
		int i = Index(key);
		if (i >= 0)
		{
			down[i] = true;
			pressed[i] = true;
			up[i] = false;
		}
	}

	/// <summary>Makes the key count as held for the rest of this frame.</summary>
	public void SetKeyPressed(TKey key)
	{
		int i = Index(key);
		if (i >= 0)
		{
			pressed[i] = true;
			up[i] = false;
		}
	}

	public void ClearKeyStates()
	{
		Prepare();
		Array.Clear(pressed, 0, pressed.Length);
		Array.Clear(down, 0, down.Length);
		Array.Clear(up, 0, up.Length);
	}

	/// <summary>
	/// The stick: the engine's Horizontal/Vertical axes, or the pad's through Rewired where that is
	/// deflected further.
	/// </summary>
	public virtual Vector2 GetAxis()
	{
		var axis = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
		var player = RewiredPlayer();
		if (player != null)
		{
			float x = player.GetAxis("Horizontal");
			float y = player.GetAxis("Vertical");
			if (Mathf.Abs(x) > Mathf.Abs(axis.x)) { axis.x = x; }
			if (Mathf.Abs(y) > Mathf.Abs(axis.y)) { axis.y = y; }
		}
		return axis;
	}

	public Vector2 GetMoveAxis()
	{
		return GetAxis();
	}

	public void AssignKey(TGroup grp, TKey key, string name)
	{
		Prepare();
		int g = GroupToIndex(grp);
		int k = KeyToIndex(key);
		if (g >= 0 && g < assign.Length && k >= 0 && k < assign[g].Length)
		{
			assign[g][k] = name ?? string.Empty;
		}
	}

	public string GetAssignKey(TGroup grp, TKey key)
	{
		Prepare();
		int g = GroupToIndex(grp);
		int k = KeyToIndex(key);
		if (g >= 0 && g < assign.Length && k >= 0 && k < assign[g].Length)
		{
			return assign[g][k];
		}
		return null;
	}

	/// <summary>The first held pad element name, or null when no pad button is held.</summary>
	public string GetAnyGamePadKey()
	{
		var player = RewiredPlayer();
		if (player == null)
		{
			return null;
		}
		foreach (var name in player.ButtonNames)
		{
			if (player.GetButton(name))
			{
				return name;
			}
		}
		return null;
	}

	/// <summary>The KeyCode name of the first held keyboard key (mouse buttons excluded), or null.</summary>
	public string GetAnyKeyboardKey()
	{
		if (keyboardKeys == null)
		{
			keyboardKeys = Enum.GetValues(typeof(KeyCode)).Cast<KeyCode>()
				.Where(c => c != KeyCode.None && c < KeyCode.Mouse0).Distinct().ToArray();
		}
		foreach (var code in keyboardKeys)
		{
			if (Input.GetKey(code))
			{
				return code.ToString();
			}
		}
		return null;
	}

	/// <summary>Whether the pad element name is one of the direction pad's.</summary>
	public bool IsGamePadDirectionKey(string name)
	{
		return Array.IndexOf(padDirectionKeys, name) >= 0;
	}

	private bool IsHeld(int grp, string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			return false;
		}
		if (IsGroupRewired(grp))
		{
			var player = RewiredPlayer();
			return player != null && player.GetButton(name);
		}
		KeyCode code;
		if (!keyCodes.TryGetValue(name, out code))
		{
			if (!Enum.IsDefined(typeof(KeyCode), name))
			{
				return false;
			}
			code = (KeyCode)Enum.Parse(typeof(KeyCode), name);
			keyCodes[name] = code;
		}
		return Input.GetKey(code);
	}

	private static Rewired.Player RewiredPlayer()
	{
		return Rewired.ReInput.isReady ? Rewired.ReInput.players.GetPlayer(RewiredPlayerId) : null;
	}

	private int Index(TKey key)
	{
		Prepare();
		int i = KeyToIndex(key);
		return (i >= 0 && i < pressed.Length) ? i : -1;
	}

	/// <summary>
	/// Sizes the table and the states from the enums: one row per group, one slot per key.
	/// </summary>
	private void Prepare()
	{
		if (assign != null)
		{
			return;
		}
		int groups = 0;
		foreach (TGroup g in Enum.GetValues(typeof(TGroup)))
		{
			groups = Math.Max(groups, GroupToIndex(g) + 1);
		}
		padGroups = new bool[groups];
		foreach (TGroup g in Enum.GetValues(typeof(TGroup)))
		{
			int index = GroupToIndex(g);
			if (index >= 0)
			{
				padGroups[index] = g.ToString().StartsWith("GamePad", StringComparison.Ordinal);
			}
		}
		int keys = 0;
		foreach (TKey k in Enum.GetValues(typeof(TKey)))
		{
			keys = Math.Max(keys, KeyToIndex(k) + 1);
		}
		assign = new string[groups][];
		for (int g = 0; g < groups; g++)
		{
			assign[g] = Enumerable.Repeat(string.Empty, keys).ToArray();
		}
		pressed = new bool[keys];
		down = new bool[keys];
		up = new bool[keys];
	}
}
