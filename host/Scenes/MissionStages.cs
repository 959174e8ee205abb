using ShootingEngine;
using UnityEngine;

// The stage scenes a mission loads beside MissionCommon (MissionSceneMaster): each holds its
// SceneSet (the mission number), the Inactivator the start-up waits for, and what the parts add
// (MissionParts, see host/Scenes/MissionScene.cs). MissionNPC has a TimeManager of its own
// (scene.TimeManager) for the timeline actors.
public static partial class Scenes
{
	public static void Mission1() { Mission.Stage("Mission1", 1); }
	public static void Mission2() { Mission.Stage("Mission2", 2); }
	public static void Mission3() { Mission.Stage("Mission3", 3); }
	public static void Mission4() { Mission.Stage("Mission4", 4); }
	public static void Mission5() { Mission.Stage("Mission5", 5); }
	public static void Mission6() { Mission.Stage("Mission6", 6); }
	public static void Opening() { Mission.Stage("Opening", 10); }

	public static void MissionNPC()
	{
		var s = new MissionScene("MissionNPC", 4);
		s.Object("Inactivator").AddComponent<Inactivator>();
		s.TimeManager = s.Object("TimeManager").AddComponent<TimeManager>();
		// the rescue notices' canvas, cleared by the quest's re-sortie (PauseMenuManager)
		s.Object("RescueQuestHelpImage", s.Object("Canvas").transform).AddComponent<CanvasManager>();
		s.Finish();
	}
}

public static partial class Mission
{
	public static void Stage(string name, int missionNo)
	{
		var s = new MissionScene(name, missionNo);
		s.Object("Inactivator").AddComponent<Inactivator>();
		s.Object("SceneSet").AddComponent<SceneSet>().MissionNo = missionNo;
		// mission 1's spider net, switched off by its boss quest and reset by a quest re-sortie
		if (missionNo == 1) { s.Object("spidernet"); }
		s.Finish();
	}
}
