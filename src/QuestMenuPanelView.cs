/*
 * Drives one reusable panel in a scrolling quest list through Animator parameters. The scroll list
 * calls ItemUpdate with the row to show. UpdateView then fills the title, the NEW tag and the
 * not-owned overlay, marks the panel selected when its row matches SelectedQuestMenuIndex, and
 * reacts to the view model's IsEnter and IsOpen. Entering starts a coroutine that watches the
 * animator until the hide state plays, then reports back to the view model through
 * IsEnterAnimeEnd.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
public class QuestMenuPanelView : ViewBase<QuestMenuViewModel>, IScrollListItem
{
	/// <summary>
	/// The visibility, selection, enter and open setters use this field directly, so it must be
	/// assigned before they run; only PanelAnimator falls back to GetComponent.
	/// </summary>
	[SerializeField] private Animator panelAnimator;
	[SerializeField] private Text TextString;
	[SerializeField] private Text NewTextString;
	[SerializeField] private GameObject notOwnImageObject;
	public ScrollList scrollList;
	[SerializeField] private int index = -1;
	private bool isSelected = false;	
	private bool isEnter = false;
	private bool isOpen = false;
	protected override bool IsView
	{
		get
		{
			return this.isView;
		}
		set
		{
			// An unconsumed Animator trigger stays set, so it is cleared when hiding to stop a
			// stale enter animation from playing later.
			if (value == false)
			{
				this.panelAnimator.ResetTrigger("IsEnter");
			}
			this.panelAnimator.SetBool("IsView", value);
			this.isView = value;
		}
	}

	public Animator PanelAnimator
	{
		get
		{
			if (null == this.panelAnimator)
			{
				this.panelAnimator = GetComponent<Animator>();
			}
			return this.panelAnimator;
		}
		set
		{
			this.panelAnimator = value;
		}
	}

	public bool IsSelected
	{
		get
		{
			return this.isSelected;
		}
		set
		{
			this.panelAnimator.SetBool("IsSelected", value);
			this.isSelected = value;
		}
	}

	public bool IsEnter
	{
		get
		{
			return this.isEnter;
		}
		set
		{
			this.isEnter = value;
			if (this.isEnter)
			{
				this.panelAnimator.SetTrigger("IsEnter");
				StartCoroutine("WaitAnimationEnd", "ProtoTypePanelHide");
			}
		}
	}

	public bool IsOpen
	{
		get
		{
			return this.isOpen;
		}
		set
		{
			this.isOpen = value;
			if (this.isOpen)
			{
			}
			else
			{
				this.panelAnimator.SetBool("IsView", false);
				this.panelAnimator.SetBool("IsSelected", false);
				this.panelAnimator.ResetTrigger("IsEnter");
			}
		}
	}

	public int Index
	{
		get
		{
			return this.index;
		}

		set
		{
			this.index = value;
		}
	}

	public ScrollList ScrollList
	{
		get { return this.scrollList; }
		set { }
	}

	protected override void UpdateView(object data)
	{
		// Index -1 means no row has been assigned yet; rows past the end of the list are left
		// untouched.
		if (this.Index < 0)
		{
			return;
		}

		if (this.ViewModelObject.ViewReference.QuestInfomationList.Count <= this.Index)
		{
			return;
		}

		if (Singleton<SaveData>.Instance.GetQuestLevelState(this.ViewModelObject.ViewReference.QuestInfomationList[this.index].Rank) == 0)
		{
			this.notOwnImageObject.SetActive(true);
		}
		else
		{
			this.notOwnImageObject.SetActive(false);
		}

		if (this.ViewModelObject.ViewReference.QuestInfomationList != null)
		{
			TextString.text = this.ViewModelObject.ViewReference.QuestInfomationList[this.Index].QuestTitle;
			// Any level state other than the three listed leaves the NEW text as it was.
			switch (Singleton<SaveData>.Instance.GetQuestLevelState(this.ViewModelObject.ViewReference.QuestInfomationList[this.Index].Rank))
			{
				case SaveData.QuestLevelStates.brandNew:
					NewTextString.text = "NEW";
					break;
				case SaveData.QuestLevelStates.notOwn:
				case SaveData.QuestLevelStates.selected:
					NewTextString.text = string.Empty;
					break;
			}
		}

		this.IsView = true;
		if (this.Index == this.ViewModelObject.ViewReference.SelectedQuestMenuIndex)
		{
			this.IsSelected = true;
		}
		else
		{
			this.IsSelected = false;
		}

		// On enter, the selected panel plays its enter animation while every other panel hides.
		if (this.ViewModelObject.ViewReference.IsEnter == true)
		{
			if (this.Index == this.ViewModelObject.ViewReference.SelectedQuestMenuIndex)
			{
				this.IsEnter = true;
			}
			else
			{
				this.IsEnter = false;
				this.IsView = false;
			}
		}

		if (this.ViewModelObject.ViewReference.IsOpen == false)
		{
			this.IsOpen = false;
		}
	}

	public void ItemUpdate(int index, GameObject obj)
	{
		if (this.Index == index)
		{
		}
		this.Index = index;
		// Rows outside the list hide the panel, so recycled items past the end show nothing.
		if (0 <= this.Index && this.Index < this.ViewModelObject.ViewReference.QuestInfomationList.Count)
		{
			this.UpdateView(obj);
			this.IsView = true;
		}
		else
		{
			this.IsView = false;
		}
	}

	IEnumerator WaitAnimationEnd(string animatorName)
	{
		bool finish = false;
		// Skips one frame before polling, giving the animator a frame to act on the trigger. It
		// then checks layer 0 each frame until the named state is current.
		yield return null;
		while (finish == false)
		{
			AnimatorStateInfo nowState = this.PanelAnimator.GetCurrentAnimatorStateInfo(0);
			if (nowState.IsName(animatorName))
			{
				finish = true;
				this.ViewModelObject.IsEnterAnimeEnd = true;
				this.IsView = false;
				this.IsSelected = false;
				yield break;
			}
			yield return null;
		}
	}
}
