/// <summary>
/// Menu manager whose overrides are all empty, so it ignores every event and skips the base Update
/// countdown.
/// </summary>
public class MissionSelectManager : MenuManagerBase {
	protected override bool IsView {
		get { return isView; }
		set { isView = value; }
	}
	protected override void Close() {
	}
	protected override void Initialize() {
	}
	protected override void Open() {
	}
	protected override void Start() {
    }
	protected override void Update() {
    }
	public override void OnNotify(MenuEvent eventType, object data) {
	}
}
