/*
 * Runs a selectable list of UI items driven by the game pad, using per-item animation clips to
 * show normal, active and disabled states. OnEnable paints every item and resets input and close
 * state; Update then reads cancel, the move axis and submit each frame and changes the selection
 * through SetValue, which always routes through PlayItemAnimation. Closing happens in two steps:
 * Close starts "MenuDisappear" and records why, and Update waits for the root Animation to stop
 * before firing OnSelect or OnCancel and deactivating the object. Cursor moves play no sound.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using System;
using ShootingEngine;

public class Menu : MonoBehaviour
{
	/// <summary>
	/// Every item needs an Animation component holding "MenuItemNormal", "MenuItemActive" and
	/// "MenuItemDisabled", because PlayItemAnimation fetches it without a null check.
	/// </summary>
	[SerializeField]
	private RectTransform[] items;

	public enum CloseMethods
	{
		None = 0,
		Close,
		Submit,
		Cancel
	}

	public enum MenuDirections
	{
		Horizontal = 0,

		Vertical,
	}

	[SerializeField]
	private MenuDirections direction;

	/// <summary>
	/// Index of the selected item; the Value setter clamps it into 0..items.Length-1 through
	/// SetValue.
	/// </summary>
	[SerializeField]
	private int value;

	public int Value
	{
		get
		{
			return value;
		}
		set
		{
			SetValue(value);
		}
	}

	/// <summary>
	/// With exactly one entry that event fires for every item; otherwise the entry at the selected
	/// index fires.
	/// </summary>
	[SerializeField]
	private UnityEvent[] OnSelect;

	[SerializeField]
	private UnityEvent OnCancel;

	[SerializeField]
	private bool interactable = true;
	public bool Interactable
	{
		get
		{
			return this.interactable;
		}
		// Only repaints the selected item: it stays "MenuItemActive" unless the menu becomes
		// non-interactable with showSelectionOnNoInteractable off.
		set
		{
			this.interactable = value;

			if (!interactable)
			{
				if (!showSelectionOnNoInteractable)
				{
					PlayItemAnimation(Value, "MenuItemNormal");
				}
				else
				{
					PlayItemAnimation(Value, "MenuItemActive");
				}
			}
			else
			{
				PlayItemAnimation(Value, "MenuItemActive");
			}
		}
	}

	[SerializeField]
	private bool showSelectionOnNoInteractable = true;

	[SerializeField]
	private bool cancelable;

	[SerializeField]
	private bool closeAtSubmit = true;

	/// <summary>
	/// When unset, IsItemEnabled treats every index as enabled.
	/// </summary>
	private Func<int,bool> isMenuItemEnabled;

	public Func<int, bool> IsMenuItemEnabled
	{
		set
		{
			this.isMenuItemEnabled = value;
		}
	}

	//================================================
	// MonoBehaviour functions
	//================================================
	void Start()
	{
	}

	void OnEnable()
	{
		this.animation = GetComponent<Animation>();

		for (int i = 0; i < items.Length; i++)
		{
			if (IsItemEnabled(i))
			{
				if (i == value && showSelectionOnNoInteractable)
				{
					PlayItemAnimation(i, "MenuItemActive");
				}
				else
				{
					PlayItemAnimation(i, "MenuItemNormal");
				}
			}
			else
			{
				PlayItemAnimation(i, "MenuItemDisabled");
			}
		}
		// Starting from 0 means a stick already held when the menu opens counts as a fresh press
		// on the first frame.
		prevDirection = 0;

		this.closeMethod = CloseMethods.None;
	}
	private int prevDirection;

	Animation animation;

	private CloseMethods closeMethod = CloseMethods.None;

	void Update()
	{
		// While non-interactable both input and any pending close are ignored, so a close started
		// now only completes once interactivity returns.
		if (!Interactable)
		{
			return;
		}

		if (closeMethod != CloseMethods.None)
		{
			// メニューを閉じる演出が終わったら、閉じる処理を行う
			if (this.animation == null || !this.animation.isPlaying)
			{
				switch (closeMethod)
				{
					case CloseMethods.Close:
						break;

					case CloseMethods.Submit:
						this.Invoke(value);
						break;

					case CloseMethods.Cancel:
						this.OnCancel.Invoke();
						break;
				}
				this.closeMethod = CloseMethods.None;
				this.gameObject.SetActive(false);
			}
			return;
		}

		// キャンセル
		if (cancelable && SystemManager.Instance.GamePad.GetKeyDown(InputKeys.Cancel))
		{
			// closeAtSubmit also governs cancel: when true, OnCancel fires only after the
			// disappear animation.
			if (closeAtSubmit)
			{
				this.Close(CloseMethods.Cancel);
			}
			else
			{
				this.OnCancel.Invoke();
			}
		}


		// 上下入力
		float f = 0;
		if (this.direction == MenuDirections.Horizontal)
		{
			f = SystemManager.Instance.GamePad.GetMoveAxis().x;
		}
		else
		{
			// The y axis is negated so pushing up yields -1 and moves to the lower index, the item
			// above in a vertical list.
			f = -SystemManager.Instance.GamePad.GetMoveAxis().y;
		}

		int direction = 0;
		if (f < -0.1f)
		{
			direction = -1;
		}
		if (f > 0.1f)
		{
			direction = 1;
		}

		// Edge-triggered: holding the stick moves one step, and it must return inside the ±0.1
		// dead zone or reverse before the next step.
		if (prevDirection != direction && direction != 0)
		{
			int index = value;
			// Walks past disabled items; e.g. with 4 items, value 1 and item 2 disabled, +1 tries
			// 2 then lands on 3. Running off either end restores the current value.
			do
			{
				index += direction;

				if (index < 0 || index >= items.Length)
				{
					index = value;
					break;
				}
			}
			while (!this.IsItemEnabled(index));// 無選択行はスキップ

			SetValue(index);
		}

		prevDirection = direction;

		// 決定
		if (SystemManager.Instance.GamePad.GetKeyDown(InputKeys.Submit))
		{
			if (closeAtSubmit)
			{
				this.Close(CloseMethods.Submit);
			}
			else
			{
				// Without closeAtSubmit the callback fires at once and the menu stays open.
				this.Invoke(value);
			}
		}
	}

	//================================================
	// EventSystem
	//================================================

	void Invoke(int index)
	{
		if (OnSelect.Length == 1)
		{
			OnSelect[0].Invoke();
		}
		else
		{
			OnSelect[index].Invoke();
		}
	}

	/// <summary>
	/// Sets the old item normal before lighting the new one, then stores the clamped index.
	/// </summary>
	void SetValue(int newValue)
	{
		newValue = MathUtil.Clamp(newValue, 0, items.Length-1);

		PlayItemAnimation(value, "MenuItemNormal");

		if (!this.Interactable && !showSelectionOnNoInteractable)
		{
			PlayItemAnimation(newValue, "MenuItemNormal");
		}
		else
		{
			PlayItemAnimation(newValue, "MenuItemActive");
		}
		value = newValue;
	}

	bool IsItemEnabled(int index)
	{
		bool result = true;
		if (this.isMenuItemEnabled != null)
		{
			result = this.isMenuItemEnabled(index);
		}
		return result;
	}

	/// <summary>
	/// Restarts the clip only when it isn't already playing, so repeated repaints don't reset a
	/// running animation; force always restarts it.
	/// </summary>
	void PlayItemAnimation(int index, string clipName, bool force = false)
	{
		Animation anim = items[index].GetComponent<Animation>();
		if (force || !anim.IsPlaying(clipName))
		{
			anim.Stop();
			anim.Play(clipName);
		}
	}

	public void SetText(int index, string text)
	{
		items[index].GetComponentInChildren<Text>().text = text;
	}

	/// <summary>
	/// Activating the object runs OnEnable first, which repaints the items before the appear clip
	/// starts.
	/// </summary>
	public void Open()
	{
		this.gameObject.SetActive(true);
		if (this.animation != null)
		{
			this.animation.Play("MenuAppear", PlayMode.StopAll);
		}
	}

	/// <summary>
	/// Only records the reason; Update performs the callback and deactivation once "MenuDisappear"
	/// has stopped.
	/// </summary>
	public void Close(CloseMethods method = CloseMethods.None)
	{
		if (this.animation != null)
		{
			this.animation.Play("MenuDisappear");
		}
		this.closeMethod = method;
	}
}
