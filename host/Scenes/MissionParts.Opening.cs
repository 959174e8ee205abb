using ShootingEngine;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The opening (mission 10, which a new save plays before its first sortie), as its scene holds it:
/// a time manager playing the slide show (SlideShow on SlideshowImage), the opening text
/// (TextObject on VoiceTimeLineObjects, shown through TextUI) and then the LoadSceneObject that
/// starts mission 1 as the mission select does (CommonData.MissionNo, "NowLoadingManager"). The
/// opening holds no combat: on MissionCommon's time manager the common timeline gives way to one
/// skippable event that lasts until the opening loads on; Submit skips to its end, and so through
/// the LoadSceneObject.
/// </summary>
public static partial class MissionParts
{
	static void Opening(MissionScene s)
	{
		if (s.Name != "Opening") { return; }
		const int Second = Mission.Second;
		s.TimeManager = s.Object("TimeManager").AddComponent<TimeManager>();

		// the canvas: the slides (switched on by the show) and the text window
		var canvas = s.Object("Canvas").AddComponent<Canvas>().transform;
		var slides = HudParts.Rect("Slides", canvas, false);
		var image = HudParts.Add<Image>("Image", slides);
		image.gameObject.AddComponent<CanvasGroup>();
		var show = image.gameObject.AddComponent<SlideshowImage>();
		var window = HudParts.Rect("OpeningText", canvas).gameObject;
		window.AddComponent<CanvasGroup>();
		window.AddComponent<TextScroll>();
		var controller = window.AddComponent<TextController>().Set("message", HudParts.Add<Text>("Message", window.transform));
		var textUI = window.AddComponent<TextUI>().Set("textController", controller);

		// three slides of 2 s from the start, and two lines of text
		var slideShow = new GameObject("SlideShow");
		slideShow.AddComponent<SlideShow>().Set("slideshowImage", show);
		var slideTimeline = s.Timeline<SlideShowObject>(s.Child(slideShow), 0);
		slideTimeline.images = HudParts.Sprites("Opening", 3);
		slideTimeline.time = 2 * Second;
		var text = new GameObject("Text");
		text.AddComponent<TextObject>().Set("textType", TextTypes.Opening).Set("texUI", textUI).Set("slideImage", show);
		int textIndex = s.Child(text);
		for (int i = 0; i < 2; i++)
		{
			var line = ScriptableObject.CreateInstance<VoiceTimeLineObject>();
			line.Awake();
			line.VoiceInfo.Add(new VoiceInfo("E00_00" + (i + 1)));
			line.ObjectIndex = textIndex;
			line.StartTime = Second + i * 3 * Second;
			s.Timelines.Add(line);
		}
		var load = MissionScene.Point<LoadSceneObject>(Mission.OpeningLength);
		load.MissionNo = 1;
		load.Scene = "NowLoadingManager";
		Actors.Commands(s, 0, load);

		// MissionCommon plays the event only; it ends after the opening has loaded on
		var common = MissionScene.Common;
		var rotation = new Vector3(Mission.CameraPitch, 0, 0);
		common.Main = common.Timeline(0, 0, Mission.Point(0, Mission.Eye, rotation), Mission.Point(Mission.OpeningLength + Second, Mission.Eye, rotation),
			Mission.Label(0, "Period1"), Mission.State(0, GameStates.Event, 1), Mission.State(Mission.OpeningLength + Second, GameStates.Normal));
		var tree = ScriptableObject.CreateInstance<MoveObjectBinaryTree>();
		tree.Add(common.Main);
		common.TimeManager.Tree = tree;
	}
}

public static partial class Mission
{
	/// <summary>The opening's length: its slides and text, then it loads mission 1.</summary>
	public const int OpeningLength = 7 * Second;
}
