/*
 * Eases the pause window's cursor image toward the menu item at the selected index. UpdateView
 * shows the cursor and takes the target from Items, indexed directly by SelectedMenuIndex. Update
 * then closes half the remaining distance each frame, snapping an axis once it is within 2 units.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PauseWindowCursorView : ViewBase<PauseWindowViewModel>
{
	/// <summary>
	/// Needs one entry per PauseMenu item, in the same order, because SelectedMenuIndex runs from 0
	/// to 3 and is used directly as the list index.
	/// </summary>
	[SerializeField] private List<RectTransform> Items = new List<RectTransform>();
	private RectTransform rootRect = null;
	private Image cursorImage = null;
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
		if (RootRect.anchoredPosition.x != TargetRect.x || RootRect.anchoredPosition.y != TargetRect.y)
		{
			// Speed is counted in frames: a 100-unit gap halves over six frames down to 1.5625,
			// then snaps on the seventh.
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
		TargetRect.x = Items[ViewModelObject.ViewReference.SelectedMenuIndex].anchoredPosition.x;
		TargetRect.y = Items[ViewModelObject.ViewReference.SelectedMenuIndex].anchoredPosition.y;
	}
}
