using System.Linq;
using UnityEngine;

/// <summary>
/// The quest pieces of MissionCommon: QuestGameStatus's fast-shooting display and fade canvas
/// (MissionCommon:QuestFadeCanvas) and the main camera's InverseProjector the quest start sweeps.
/// </summary>
public static partial class MissionParts
{
	static void Quest(MissionScene s)
	{
		if (s.Name != "MissionCommon") { return; }
		var fade = s.Roots.FirstOrDefault(r => r.name == "QuestFadeCanvas") ?? s.Object("QuestFadeCanvas");
		if (fade.GetComponent<Fade>() == null) { fade.AddComponent<FadeImage>(); fade.AddComponent<Fade>(); }
		s.QuestGameStatus.questFadeCanvas = fade;
		var fastShooting = HudParts.Outlined("FastShooting", s.FullHD);
		fastShooting.gameObject.SetActive(false);
		s.QuestGameStatus.Set("fastShootingUI", fastShooting);
		if (s.MainCamera.GetComponent<InverseProjector>() == null) { s.MainCamera.gameObject.AddComponent<InverseProjector>(); }
	}
}
