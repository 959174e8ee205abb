/*
 * Moves a cursor image toward the period-select panel whose text view carries the currently
 * selected period. UpdateView runs when the view model publishes new reference data. It shows the
 * cursor and stores the matching panel's anchored position as the target, and Update then eases
 * the cursor toward that target every frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PauseMenuPeriodSelectMenuCursorView : ViewBase<PauseMenuPeriodSelectMenuViewModel>
{
	[SerializeField] private List<RectTransform> Panel = new List<RectTransform>();
	private RectTransform rootRect = null;
	private Image cursorImage = null;
	/// <summary>
	/// Destination anchored position. It keeps its last value when no panel's text view matches the
	/// selection.
	/// </summary>
	private Vector2 TargetRect = new Vector2();
	protected override bool IsView
	{
		get
		{
			return this.isView;
		}
		set
		{
			if (value == true)
			{
				this.CursorImage.enabled = true;
			}
			else
			{
				this.CursorImage.enabled = false;
			}
			this.isView = value;
		}
	}
	public RectTransform RootRect
	{
		get
		{
			if (null == this.rootRect)
			{
				this.rootRect = GetComponent<RectTransform>();
			}
			return this.rootRect;
		}
	}
	private Image CursorImage
	{
		get
		{
			if (null == this.cursorImage)
			{
				this.cursorImage = GetComponent<Image>();
			}
			return this.cursorImage;
		}
	}

	protected override void Start()
	{
		base.Start();
	}

	protected override void Update()
	{
		if (RootRect.anchoredPosition.x != TargetRect.x ||
			RootRect.anchoredPosition.y != TargetRect.y)
		{
			// Each frame covers half the remaining distance on each axis, and an axis already
			// within 2 units snaps to the target. Example: x moving from 0 toward 100 goes 50, 75,
			// 87.5, 93.75, 96.875, 98.4375, then snaps to 100.
			float positionX = (RootRect.anchoredPosition.x + TargetRect.x) / 2;
			float positionY = (RootRect.anchoredPosition.y + TargetRect.y) / 2;
			if (Mathf.Abs(RootRect.anchoredPosition.x - TargetRect.x) < 2)
			{
				positionX = TargetRect.x;
			}
			if (Mathf.Abs(RootRect.anchoredPosition.y - TargetRect.y) < 2)
			{
				positionY = TargetRect.y;
			}

			RootRect.anchoredPosition = new Vector2(positionX, positionY);
		}
	}

	protected override void UpdateView(object data)
	{
		this.IsView = true;
		foreach(RectTransform p in Panel)
		{
			if (this.ViewModelObject.ViewReference.SelectedPeriodMenuIndex == p.GetComponentInChildren<PauseMenuPeriodSelectMenuTextView>().Index)
			{
				this.TargetRect.x = p.anchoredPosition.x;
				this.TargetRect.y = p.anchoredPosition.y;
				break;
			}
		}
	}
}
