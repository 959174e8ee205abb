using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StaffRollTests : EngineTest
{
	static StaffRollController Roll()
	{
		SceneManager.SetSceneBuilder("Ending", Scenes.Ending);
		SceneManager.LoadScene("Ending");
		EngineLoop.Step(2);
		return Object.FindObjectOfType<StaffRollController>();
	}

	static string[] Rows(StaffRollController roll)
	{
		return Enumerable.Range(2, roll.transform.childCount - 2).Select(i => roll.transform.GetChild(i))
			.Select(r => string.Join("|", new[] { "Position", "Name" }.Select(n => r.Find(n)).Where(t => t.gameObject.activeSelf).Select(t => t.GetComponent<Text>().text)))
			.ToArray();
	}

	[Fact]
	public void CreditsScrollInTheTextLanguageThenMenu()
	{
		Singleton<SaveData>.Instance.TextLanguage = Languages.English;
		Singleton<SaveData>.Instance.VoiceLanguage = Languages.Japanese;
		var roll = Roll();

		// One row an index: position and name together, a lone name, an image row with neither.
		var expected = new[] { "Director|Taro Yamada", "Programming|Hanako Sato", "Ichiro Suzuki", "", "Sound|Jiro Takahashi" };
		Assert.Equal(expected, Rows(roll));
		roll.MakeStaffRoll();
		Assert.Equal(expected, Rows(roll));

		// 1 s wait, then (1200 + 1080 / 2) / 30 = 58 s of scrolling, then a 1 s delay and a 4 s fade.
		EngineLoop.RunSeconds(50f);
		Assert.InRange(roll.transform.localPosition.y, 1000f, 1740f);
		// The three images share the scroll: the third shows from about 39 s on.
		Assert.Equal("StaffRollImage3", GameObject.Find("Image1").GetComponent<SpriteRenderer>().sprite.name);
		Assert.Empty(SceneManager.Requested.Skip(1));
		StepUntil(() => SceneManager.Requested.Contains("MenuManager"), 60 * 15);
		Assert.Equal(new[] { "Ending", "MenuManager" }, SceneManager.Requested);
	}

	[Fact]
	public void CancelSkipsToTheMenuOnce()
	{
		Roll();
		EngineLoop.Step(60);
		Tap("Escape");
		Tap("Escape");
		StepUntil(() => SceneManager.Requested.Contains("MenuManager"), 60 * 6);
		EngineLoop.Step(60);
		Assert.Equal(new[] { "Ending", "MenuManager" }, SceneManager.Requested);
	}
}
