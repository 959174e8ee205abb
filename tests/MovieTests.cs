/*
 * Drives the logo movie player, its end report and the slide show through the engine loop, using a
 * registered fake clip of a chosen length so timings can be checked against Time.time. LoadLogo
 * registers the clip, builds and loads the Logo scene and steps two frames before a logo test
 * looks up its objects. Dispose removes the clip registration so that clip length does not reach
 * another test.
 */
using System.Collections.Generic;
using MoivePlay;
using ShootingEngine;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

public class MovieTests : EngineTest
{
	const string LogoMovie = "Movies/012702_Logo_Black_1920x1080";

	/// <summary>
	/// Stores Time.time when the player calls OnStopMovie. The starting value -1 means no end has
	/// been reported yet, which the stop test checks before it stops the movie.
	/// </summary>
	class EndReceiver : MonoBehaviour, IMoviePlayerEvent
	{
		public float EndedAt = -1f;
		public void OnStopMovie() { EndedAt = Time.time; }
	}

	/// <summary>
	/// seconds becomes the clip's length. The two frames are stepped before returning, so callers
	/// look up the Logo scene's objects after it has loaded.
	/// </summary>
	static void LoadLogo(double seconds)
	{
		Resources.Register(LogoMovie, new VideoClip(LogoMovie, seconds));
		SceneManager.SetSceneBuilder("Logo", Scenes.Logo);
		SceneManager.LoadScene("Logo");
		EngineLoop.Step(2);
	}

	public override void Dispose()
	{
		Resources.Register(LogoMovie, null);
		base.Dispose();
	}

	[Fact]
	public void LogoMoviePlaysForItsClipLength()
	{
		LoadLogo(2.0);
		var clouds = GameObject.Find("LogoController").transform.Find("cloudsLogo").gameObject;
		EngineLoop.RunSeconds(1.5f);
		Assert.Equal(MoivePlay.MovieStatus.Play, Object.FindObjectOfType<MoviePlayerManager>().Status);
		Assert.False(clouds.activeSelf);
		// The player marks the end 0.05 s before the clip's end; the logo animation follows.
		StepUntil(() => clouds.activeSelf, 60);
		// With a 2.0 s clip and the end marked 0.05 s early at 1.95 s, the clouds must appear
		// between 1.9 and 2.05 s. The 1.5 s check above shows the movie still playing before that.
		Assert.InRange(Time.time, 1.9f, 2.05f);
	}

	[Fact]
	public void SkipStopsTheLogoMovie()
	{
		LoadLogo(10.0);
		var manager = Object.FindObjectOfType<MoviePlayerManager>();
		var video = manager.GetComponent<VideoPlayer>();
		EngineLoop.RunSeconds(1f);
		Assert.True(video.isPlaying);
		Tap("Escape");
		// Escape acts as skip, and no step is taken after the tap. Status, video and the manager's
		// own GameObject must all be stopped right away.
		Assert.Equal(MoivePlay.MovieStatus.Stop, manager.Status);
		Assert.False(video.isPlaying);
		Assert.False(manager.gameObject.activeSelf);
		// The 3 s logo hold and the 0.5 s fade follow at once, long before the clip's 10 s.
		StepUntil(() => SceneManager.Requested.Contains("Title"), 60 * 4);
	}

	[Fact]
	public void StoppedMovieReportsItsEnd()
	{
		Resources.Register(LogoMovie, new VideoClip(LogoMovie, 10.0));
		var receiver = new GameObject("Receiver").AddComponent<EndReceiver>();
		var go = GameData.Inactive("Movie");
		// The receiver is set on the manager's eventReciever field while the object is still
		// inactive. Activation and play follow only after that.
		var manager = go.AddComponent<MoviePlayerManager>().Set("eventReciever", receiver.gameObject);
		go.SetActive(true);
		manager.PLay();
		EngineLoop.RunSeconds(1f);
		// One second into a 10 s clip, no end has been reported. Only Stop reports it, and one
		// step later EndedAt lands between 1 and 1.02 s.
		Assert.True(receiver.EndedAt < 0f);
		manager.Stop();
		EngineLoop.Step();
		Assert.InRange(receiver.EndedAt, 1f, 1.02f);
	}

	[Fact]
	public void SlideShowEmitsItsImagesAndChainsToTheNext()
	{
		var slides = GameData.Inactive("Slides");
		var image = new GameObject("Image").AddComponent<Image>();
		image.transform.SetParent(slides.transform, false);
		image.gameObject.AddComponent<CanvasGroup>();
		var show = image.gameObject.AddComponent<SlideshowImage>();

		var root = GameData.Inactive("TimeManager");
		var manager = root.AddComponent<TimeManager>();
		// The SlideShow child holds the SlideshowImage that swaps sprites on the Image. The
		// TimeManager root stays inactive until its Tree is set.
		new GameObject("SlideShow").AddComponent<SlideShow>().Set("slideshowImage", show).transform.SetParent(root.transform, false);
		var tree = ScriptableObject.CreateInstance<MoveObjectBinaryTree>();
		// 3 images of 2 s from 1 s on, chained to a lone image at 15 s.
		tree.Add(Slides(60, true, "a", "b", "c"));
		tree.Add(Slides(900, false, "d"));
		manager.Tree = tree;
		root.SetActive(true);

		var seen = new List<string>();
		bool hiddenBetween = false;
		// Twenty seconds of frames cover both shows. A sprite name is recorded only when it
		// differs from the last one seen, so each image counts once however many frames it stays
		// up.
		for (int frame = 0; frame < 60 * 20; frame++)
		{
			EngineLoop.Step();
			if (slides.activeSelf && image.sprite != null && (seen.Count == 0 || seen[seen.Count - 1] != image.sprite.name)) { seen.Add(image.sprite.name); }
			// Set if the show hides on any frame after the first image and before the fourth. That
			// would mean the chain to the next show left a gap.
			hiddenBetween |= seen.Count > 0 && seen.Count < 4 && !slides.activeSelf;
		}
		Assert.Equal(new[] { "a", "b", "c", "d" }, seen);
		Assert.False(hiddenBetween);
		// Each image takes its share plus 0.4 s of fading; without a chain the show then hides.
		Assert.False(slides.activeSelf);
	}

	static SlideShowObject Slides(int start, bool chain, params string[] names)
	{
		var tlo = ScriptableObject.CreateInstance<SlideShowObject>();
		tlo.Awake();
		tlo.StartTime = start;
		tlo.ChainFlag = chain;
		// The sprites are built in code with only a name, which is all the test reads back through
		// image.sprite.
		tlo.images = System.Array.ConvertAll(names, n => new Sprite { name = n });
		tlo.time = 120;
		return tlo;
	}
}
