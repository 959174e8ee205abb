using ShootingEngine;
using UnityEngine;

/// <summary>
/// The stage pieces of the mission scenes the code finds by path: Mission6's mother ship (its time
/// manager with the arms ENM011_004 .. (9), the dropped one ENM011_004_0 and the core ENM011_001),
/// the destroyed ship, the effects, the part pools QuestGameStatus initialises and the
/// Mission6Controller that sets the stage for the period started from.
/// </summary>
public static partial class MissionParts
{
	static readonly string[] Mission6Pools = { "DroneParts", "PanelParts", "GenocideCannonPartARM", "GenocideCannonPartSHIELD_OL",
		"GenocideCannonPartSHIELD_OR", "GenocideCannonPartSHIELD_IL", "GenocideCannonPartSHIELD_IR", "MotherShipCannonParts", "MotherShipCannonArmParts" };

	static void Stage6(MissionScene s)
	{
		// the helper that runs the controllers' one-frame-later calls
		if (s.Name == "MissionCommon" && Object.FindObjectOfType<CoroutineCommon>() == null) { s.Object("CoroutineCommon").AddComponent<CoroutineCommon>(); }
		if (s.Name != "Mission6") { return; }
		s.TimeManager = s.Object("TimeManager").AddComponent<TimeManager>();
		for (int i = 0; i < 10; i++) { StageArm(s, i == 0 ? "ENM011_004" : "ENM011_004 (" + i + ")"); }
		StageArm(s, "ENM011_004_0");
		// the core lies on the field camera's line through the origin, beyond the ground and out of the
		// shots' sweep (seen where the origin is seen); its hull stops a shot that reaches it
		var core = StageArm(s, "ENM011_001");
		core.transform.localPosition = new Vector3(0, -Mission.FieldHeight - Mission.CameraDistance * Mathf.Sin(Mission.CameraPitch * Mathf.Deg2Rad),
			Mission.CameraDistance * Mathf.Cos(Mission.CameraPitch * Mathf.Deg2Rad));
		Mission.Child("CoreCollider", core.transform, Mission.LayerOf("Stage")).AddComponent<SphereCollider>().radius = 5f;
		Mission.Child("UpperPanels", core.transform).SetActive(false);
		var destroyed = s.Object("DestroyedMS");
		destroyed.AddComponent<MeshRenderer>();
		s.AfterActivate.Add(() => destroyed.SetActive(false));
		s.Object("Effects").AddComponent<ParticleSystem>();
		foreach (var pool in Mission6Pools) { Mission.Parts(s.Object(pool)); }
		s.Object("Mission6Controller").AddComponent<Mission6Controller>();
	}

	/// <summary>A piece of the ship under the stage's time manager, with the animator its Open flags drive.</summary>
	static GameObject StageArm(MissionScene s, string name)
	{
		var go = Mission.Child(name, s.TimeManager.transform);
		go.AddComponent<Animator>();
		go.AddComponent<MeshRenderer>();
		return go;
	}
}
