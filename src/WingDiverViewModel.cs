/*
 * View model for a WingDiver object. Menu events open or close it, and the IsView property toggles
 * the object's active state. Opening, initializing and the reference-data event each send
 * OnPropertyViewModelReferenceData through Subject. Each Update resizes the sibling RawImage and
 * sets a point light's intensity from how far the screen aspect differs from 16:9.
 */
using UnityEngine;

public class WingDiverViewModel : ViewModelBase
{
	[SerializeField] private GameObject WingDiverObject = default;

	private ViewReferenceData viewReferenceData;

	protected override bool IsView { get { return isView; } set { WingDiverObject.SetActive(value); isView = value; } }

	public override void OnNotify(MenuEvent eventType, object data)
	{
		switch (eventType)
		{
			case MenuEvent.OnEventWingDiverOpen:
				Open();
				break;
			case MenuEvent.OnEventWingDiverClose:
				Close();
				break;
			case MenuEvent.OnPropertyModelReferenceData:
				FindObjectOfType<ColorChange>().UpdateColor();
				Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
				break;

			default:
				break;
		}
	}

	protected override void Initialize()
	{
		InitializeViewReference();
	}

	protected override void Open()
	{
		// Sets the flag inside ViewReference, not the IsView property, so WingDiverObject's active
		// state does not change here.
		ViewReference.IsView = true;
		Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
	}

	protected override void Close()
	{
		ViewReference.IsView = false;
	}

	public ViewReferenceData ViewReference {
		get {
			if (viewReferenceData == null) {
				viewReferenceData = new ViewReferenceData();
			}
			return viewReferenceData;
		}
	}

	public class ViewReferenceData
	{
		public bool IsView;
	}

	private void InitializeViewReference()
	{
		ViewReference.IsView = false;
		Subject.Notify(MenuEvent.OnPropertyViewModelReferenceData, 0);
	}

	protected override void Update()
	{
		base.Update();
		var rt = transform.parent.Find("RawImage").GetComponent<RectTransform>();

		const float standardScreenAspect = 1920f / 1080f;
		float overScreenAspect = (float)Screen.width / Screen.height - standardScreenAspect;

		const float pow = -5.0f / 2;
		// At exactly 16:9 the offset is 0 and the size is 1920×1080. At 1920×1200 the offset is
		// about -0.178, and multiplying by -2.5 gives a factor of about 1.444, so the size is
		// roughly 2773×1560.
		rt.sizeDelta = new Vector2(1920 + (1920 * overScreenAspect * pow), 1080 + 1080 * overScreenAspect * pow);

        var pl = transform.Find("WingDiver/Point light").GetComponent<Light>();
        const float color = 1.5f;
        // Intensity scales with the same aspect offset, so it is 0 at exactly 16:9.
        pl.intensity = 2.5f * overScreenAspect * color;
    }
}
