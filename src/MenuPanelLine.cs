/*
 * Drives the Animator of one line panel in the operations headquarters menu. After InWaitTime
 * seconds the panel fires its GoView trigger. After that it follows the selection-index and enter
 * events it is notified of, switching between GoOn and GoOff. On enter, the chosen panel plays
 * GoEnter and the others play GoHide. Each panel reports back to Model through SetAnimeStop once
 * its Animator reaches HideMenuLinePanel, so the manager can count finished panels.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class MenuPanelLine : MenuManagerBase{
	[SerializeField]
	private OperationsHeadquartersMenuManager Model;
	private float inWaitTime = 0;
	private bool isActive = false;
	private bool isSelected = false;

	protected override bool IsView {
		set { isView = value; }
		get { return isView; }
	}
    private Animator panelAnimator = null;
    /// <summary>
    /// Looked up on first use and then cached; Initialize already reaches it from Awake through
    /// IsSelected.
    /// </summary>
    public Animator PanelAnimator {
        set { panelAnimator = value; }
        get {
            if (null == panelAnimator)
            {
                panelAnimator = GetComponent<Animator>();
            }
            return panelAnimator;
        }
    }

    public int ItemIndex { set; get;}

	public float InWaitTime{
		set{inWaitTime = value;}
		get{return inWaitTime;}
	}

	public bool IsActive{
		set{
			isActive = value;
            if (isActive)
            {
                if (!PanelAnimator.GetCurrentAnimatorStateInfo(0).IsName("GoOn"))
                {
                    // The opposite trigger is reset so that a still-pending GoOff cannot fire
                    // after GoOn. Nothing is set when the layer-0 state is already GoOn.
                    PanelAnimator.SetTrigger("GoOn");
                    PanelAnimator.ResetTrigger("GoOff");
                }
            }
            else
            {
                if (!PanelAnimator.GetCurrentAnimatorStateInfo(0).IsName("GoOff"))
                {
                    PanelAnimator.SetTrigger("GoOff");
                    PanelAnimator.ResetTrigger("GoOn");
                }
            }
        }
		get{return isActive;}
	}
	private bool IsSelected{
		set{
			isSelected = value;
			if (isSelected)
            {
                if (!PanelAnimator.GetCurrentAnimatorStateInfo(0).IsName("GoOn"))
                {
                    PanelAnimator.SetTrigger("GoOn");
                    PanelAnimator.ResetTrigger("GoOff");
                }
            }
            else
            {
                var current = PanelAnimator.GetCurrentAnimatorStateInfo(0);
                if (current.IsName("GoOff"))
                {
                    return;
                }

                PanelAnimator.SetTrigger("GoOff");
                PanelAnimator.ResetTrigger("GoOn");
            }
        }
		get{return isSelected;}
	}

	IEnumerator Start() {
		// Delays this panel's entrance by its own InWaitTime, so panels given different values
		// enter one after another.
		yield return new WaitForSeconds(InWaitTime);
		PanelAnimator.SetTrigger("GoView");
	}

	/// <summary>
	/// The state info is re-read every frame, so the loop ends once the panel reaches
	/// HideMenuLinePanel.
	/// </summary>
	IEnumerator WaitAnime()
	{
		AnimatorStateInfo stateInfo = PanelAnimator.GetCurrentAnimatorStateInfo(0);
		while (true)
		{
			stateInfo = PanelAnimator.GetCurrentAnimatorStateInfo(0);
			if (stateInfo.IsName("HideMenuLinePanel"))
			{
				Model.SetAnimeStop();
				break;
			}
			yield return null;
		}
	}

	protected override void Update() {
    }
	protected override void Initialize() {
		IsSelected = false;
	}
	protected override void Open() {
	}
	protected override void Close() {
	}
	public override void OnNotify(MenuEvent eventType, object data) {
		switch (eventType)
		{
			case MenuEvent.OnEventFirst:
				Initialize();
				break;
			case MenuEvent.OnPropertyOperationsHeadquartersMenuSelectMenuItemIndex:
				// data must be a boxed int holding the selected index. A panel whose ItemIndex
				// matches is selected, and all others deselect.
				if (ItemIndex == (int)data)
				{
					IsSelected = true;
				}
				else {
					IsSelected = false;
				}
				break;
			case MenuEvent.OnEventOperationsHeadquartersMenuEnter:
				if (ItemIndex == (int)data)
				{
					Debug.Log("true :" + ItemIndex);
					PanelAnimator.SetTrigger("GoEnter");
					// Both branches start WaitAnime, so every panel, entered or hidden, calls
					// Model.SetAnimeStop once it reaches HideMenuLinePanel.
					StartCoroutine("WaitAnime");
				}
				else {
					PanelAnimator.SetTrigger("GoHide");
					StartCoroutine("WaitAnime");
					Debug.Log("false :"+ ItemIndex);
				}
				break;
            default:
            break;
		}
    }
}
