/*
 * Holds the per-line data for the headquarters menu and the view model that tracks the selected
 * line. Up and down inputs move SelectedMenuIndex with wrap-around, and Update broadcasts each
 * change so the MenuPanelLine components follow it. Enter switches the menu mode and broadcasts
 * the enter event. It then waits until every line has reported through SetAnimeStop, and sends the
 * item-specific selected-enter event. Lines must be filled by the OnPropertyFirst event before any
 * up or down input is handled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class OperationsHeadquartersMenuPanel {
	[SerializeField]
	[Tooltip("メニューバー表示テキスト")]
	private string itemText;
	public string ItemText {
		set { itemText = value; }
		get { return itemText; }
	}

	[SerializeField]
	[Tooltip("メニューバー表示テキストを引っ張ってくる為の何か")]
	private int index;
	public int Index {
		set { index = value; }
		get { return index; }
	}

	[SerializeField]
	[Tooltip("メニュースライドイン開始Wait")]
	private float inWaitTime = 0;
	public float InWaitTime{
		set{inWaitTime = value;}
		get{return inWaitTime;}
	}
}

public class OperationsHeadquartersMenuManager : ViewModelBase {

	[SerializeField]
	[Tooltip("メニュー初期アクティブIndex")]
    private int selectedMenuIndex = 0;
	private List<OperationsHeadquartersMenuPanel> Lines;
	private int LineAnimeCount = 0;
	private List<GameObject> LinesObcect = new List<GameObject>();
    private int selectedMenuIndexOld = -1;

	protected override bool IsView {
		get { return isView; }
		set { isView = value; }
	}	
	public int SelectedMenuIndex {
		get { return selectedMenuIndex; }
		set {
			// Zero is stored without touching Lines, so it can be set before Lines is filled.
			if (value == 0)
			{
                selectedMenuIndexOld = selectedMenuIndex;
                selectedMenuIndex = value;
				return;
			}
			if (0 < value)
            {
                // With 4 lines, stepping up from 3 gives 4 % 4 = 0, and stepping down from 0 gives
                // 4 + (-1 % 4) = 3. Lines must be non-empty, or the modulo divides by zero.
                value %= Lines.Count;
            }
            else {
				value = Lines.Count + (value % Lines.Count);
			}
            selectedMenuIndexOld = selectedMenuIndex;
            selectedMenuIndex = value;
		}
	}

    private int SelectedMenuIndexOld
    {
        get { return selectedMenuIndexOld; }
        set { selectedMenuIndexOld = value; }
    }

    protected override void Start() {
        base.Start();
    }
    protected override void OnEnable() {
        base.OnEnable();
        IsActive = true;
    }
	protected override void Update() {
        base.Update();
		if (!IsActive)
		{
			return;
		}
        // selectedMenuIndexOld starts at -1, so the first active Update broadcasts the initial
        // index.
        if(SelectedMenuIndex != SelectedMenuIndexOld)
        {
            Subject.Notify(MenuEvent.OnPropertyOperationsHeadquartersMenuSelectMenuItemIndex, SelectedMenuIndex);
            SelectedMenuIndexOld = SelectedMenuIndex;
        }
    }
	public override void OnNotify(MenuEvent eventType, object data) {
		switch (eventType){
			case MenuEvent.OnEventFirst:
				Open();
				break;
			case MenuEvent.OnEventOperationsHeadquartersMenuClose:
				Close();
				break;
			case MenuEvent.OnPropertyFirst:
				// Copies the model's list, so later changes to that list do not alter Lines.
				Lines = new List<OperationsHeadquartersMenuPanel>(ModelObject.GetComponent<MenuManager>().Lines);
				Initialize();
				break;
			case MenuEvent.OnInputDownUp:
			case MenuEvent.OnInputTriggerUp:
				if(IsActive){
					SelectedMenuIndex--;
				}
				break;
			case MenuEvent.OnInputDownDown:
			case MenuEvent.OnInputTriggerDown:
				if (IsActive)
				{
					SelectedMenuIndex++;
				}
				break;
			case MenuEvent.OnInputDownEnter:
				if (IsActive)
				{
					StartCoroutine("WaitAnime");
				}
				break;
			default:
			break;
		}
	}
	protected override void Initialize() {
    }
	protected override void Open() {
		foreach (var LineObject in LinesObcect)
		{
			LineObject.SetActive(true);
		}
		IsView = true;
		IsActive = true;
	}
	protected override void Close() {
	}
	IEnumerator WaitAnime() {

		// The index is cast to the menu enum, so the line order must match the
		// OperationsHeadquartersMenu values.
		ModelObject.SetMenuMode((OperationsHeadquartersMenu)SelectedMenuIndex);

		Subject.Notify(MenuEvent.OnEventOperationsHeadquartersMenuEnter, SelectedMenuIndex);
		LineAnimeCount = 0;
        while (true) {
			if (IsLineAnimeStopAll) {
				// Adds the index to the event value: index 2 sends
				// OnEventOperationsHeadquartersMenuSelectedEnter + 2, so the per-item events must
				// follow it in order.
				Subject.Notify(MenuEvent.OnEventOperationsHeadquartersMenuSelectedEnter + (int)SelectedMenuIndex, SelectedMenuIndex);
				break;
			}
			yield return null;
		}
    }
	public bool IsLineAnimeStopAll{
		get {
			if (Lines.Count <= LineAnimeCount) {
				return true;
			}
			return false;
		}
	}
	public void SetAnimeStop()
	{
		LineAnimeCount++;
	}
}
