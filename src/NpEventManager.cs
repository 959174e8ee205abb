/*
 * Menu observer that reacts only to the enter event, by logging it, and only after initialization.
 * Its achievement and ranking managers are created on first access.
 */
using UnityEngine;

public class NpEventManager : MenuManagerBase {
    private AchievementManager am;
    private RankingManager rm;

    private AchievementManager AchievementManager
    {
        get
        {
            if (am == null)
            {
                am = new AchievementManager();
            }
            return am;
        }
    }

    private RankingManager RankingManager
    {
        get
        {
            if (rm == null)
            {
                rm = new RankingManager();
            }
            return rm;
        }
    }

	protected override bool IsView {
		set;
		get;
	}

	public override void OnNotify(MenuEvent eventType, object data) {
        // IsInitialize is set by the base Awake, so events that arrive before that are dropped.
        if (IsInitialize == false)
        {
            return;
        }

        switch (eventType){
            case MenuEvent.OnEventEnter:
                Debug.Log("NpEvent:");
                break;
        }
    }

	protected override void Close() {
    }

	protected override void Initialize() {
		if (IsInitialize)
		{
			return;
		}
		IsInitialize = true;
    }
	protected override void Open() {
    }
	protected override void Start() {
        Debug.Log("NpEventManager initAAAAAA");
        SetObserver();
		// Returns at once, since the base Awake has already run Initialize and set IsInitialize.
		Initialize();
	}
	protected override void Update() {
    }
}
