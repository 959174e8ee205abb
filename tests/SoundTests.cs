/*
 * Builds a sound manager as a scene would, then checks menu music, cursor sounds, the loading
 * fade-out, sound routing by ID, group and verb, and the mission sound controller.
 * SoundPlace.Build must run before anything reads Manager, Mixer or Sources. The source index
 * constants in SoundTests follow the order in which Build adds the sources. Each test first steps
 * the engine loop so the manager has started before sounds are asserted.
 */
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

/// <summary>
/// The sound manager as a scene holds it: four sources (BGM, SE, voice, looping SE), the mixer
/// and the sound table, each row with its clip (2 s here, the art being missing), and "MenuRoot"
/// with the menu sound manager.
/// </summary>
static class SoundPlace
{
	public static SoundManager Manager;
	public static AudioMixer Mixer;
	public static AudioSource[] Sources;

	public static void Build()
	{
		// The object stays inactive until every field is set, so the manager's Unity startup runs
		// with its table and mixer already in place.
		var go = GameData.Inactive("SoundManager");
		Sources = new AudioSource[4];
		for (int i = 0; i < 4; i++) { Sources[i] = go.AddComponent<AudioSource>(); }
		Manager = go.AddComponent<SoundManager>();
		Manager.soundMaster = GameData.Table<SoundMaster>("SoundMaster");
		// Every row gets a 2-second clip named after its ID, which is why Clip returns IDs such as
		// "10300".
		foreach (var record in Manager.soundMaster) { record.Set("AudioClip_", new AudioClip(record.ID.ToString(), 2f)); }
		Mixer = new AudioMixer();
		Manager.Set("mixer", Mixer);
		go.SetActive(true);
		// The menu tests need a "MenuRoot" object carrying the menu sound manager.
		new GameObject("MenuRoot").AddComponent<MenuSoundManager>();
	}

	/// <summary>
	/// Returns null while the source has no clip assigned.
	/// </summary>
	public static string Clip(int source) { return Sources[source].clip == null ? null : Sources[source].clip.name; }

	public static float Db(string parameter)
	{
		float value;
		Assert.True(Mixer.GetFloat(parameter, out value));
		return value;
	}
}

public class SoundTests : MissionTest
{
	/// <summary>
	/// These are indices into SoundPlace.Sources.
	/// </summary>
	const int Bgm = 0, Se = 1, Voice = 2, LoopSe = 3;

	[Fact]
	public void TheMenuPlaysItsMusicAndCursorSoundsAndFadesOutForLoading()
	{
		SoundPlace.Build();
		KeySettingPlace.Build();
		// One step lets the menu start its music: clip 10300, looping on the BGM source.
		EngineLoop.Step();
		Assert.Equal("10300", SoundPlace.Clip(Bgm));
		Assert.True(SoundPlace.Sources[Bgm].isPlaying && SoundPlace.Sources[Bgm].loop);

		KeySettingPlace.Manager.Notify(MenuEvent.OnEventKeySettingMenuOpen, 0);
		// Six steps pass after opening without any SE, so only the cursor move itself (S) plays
		// 50004.
		EngineLoop.Step(6);
		Assert.False(SoundPlace.Sources[Se].isPlaying);
		Input.Press("S");
		EngineLoop.Step();
		Assert.True(SoundPlace.Manager.IsSEPlaying(50004));
		Assert.True(SoundPlace.Sources[Se].isPlaying);
		Input.Release("S");

		KeySettingPlace.Manager.Notify(MenuEvent.OnEventLoadingScreenOpen, 0);
		// The loading screen fades BGM over about 2 s: near half volume after 1 s, and 0 after 2.1
		// s.
		EngineLoop.RunSeconds(1f);
		Assert.InRange(SoundPlace.Sources[Bgm].volume, 0.45f, 0.55f);
		EngineLoop.RunSeconds(1.1f);
		Assert.Equal(0f, SoundPlace.Sources[Bgm].volume);
	}

	[Fact]
	public void SoundsPlayByIdGroupAndVerbEachOnItsSource()
	{
		SoundPlace.Build();
		var sound = SoundPlace.Manager;
		EngineLoop.Step();

		// Group 20000 with the Damage verb resolves to row 20001.
		sound.Play(20000, SoundVerbs.Damage);
		Assert.True(sound.IsSEPlaying(20001));
		sound.Play(20000, SoundVerbs.Die);              // no row of that group and verb
		Assert.False(sound.IsSEPlaying(20002));

		// The playing BGM is not restarted; a jingle replaces it once, and a fade-in needs music.
		sound.Play(10300);
		// Thirty steps bring playback to about 0.5 s; playing the same ID again leaves the time
		// there instead of restarting.
		EngineLoop.Step(30);
		sound.Play(10300);
		Assert.InRange(SoundPlace.Sources[Bgm].time, 0.4f, 0.6f);
		// A non-looping clip such as 11002 replaces the looping music.
		sound.Play(11002);
		Assert.Equal("11002", SoundPlace.Clip(Bgm));
		Assert.False(SoundPlace.Sources[Bgm].loop);
		// With the music stopped, a fade-in from volume 0 stays at 0.
		sound.StopBGM();
		sound.SetBGMVolume(0f);
		sound.FadeinBGM(1f);
		EngineLoop.Step(30);
		Assert.Equal(0f, SoundPlace.Sources[Bgm].volume);

		// A voice blocks itself for its clip's length; the voice source takes it.
		sound.Play(1000401);
		Assert.True(SoundPlace.Sources[Voice].isPlaying);
		// The length is the 2 s clip, so 1000401 still counts as playing at 1.9 s and no longer at
		// 2.1 s.
		Assert.Equal(2f, sound.GetSoundLength(1000401));
		EngineLoop.RunSeconds(1.9f);
		Assert.True(sound.IsSEPlaying(1000401));
		EngineLoop.RunSeconds(0.2f);
		Assert.False(sound.IsSEPlaying(1000401));
		sound.Play(99999);                              // unknown: nothing plays
		Assert.False(SoundPlace.Sources[Voice].isPlaying);

		bool charging = true;
		// PlayWhile keeps 20003 looping on the loop source while the predicate is true, and stops
		// it one step after it turns false.
		sound.PlayWhile(sound.Find(20003), () => charging);
		EngineLoop.Step(10);
		Assert.True(SoundPlace.Sources[LoopSe].isPlaying && sound.IsSEPlaying(20003));
		charging = false;
		EngineLoop.Step();
		Assert.False(SoundPlace.Sources[LoopSe].isPlaying || sound.IsSEPlaying(20003));
	}

	[Fact]
	public void TheMissionSoundControllerAppliesSavedVolumesAndAnswersGameEvents()
	{
		var save = Singleton<SaveData>.Instance;
		// Set before the mission starts so the controller applies them: 0.5 gives (1 - 0.0625) *
		// 80 - 80 = -5 dB, and 0 gives -80 dB.
		save.BgmVolume = 0.5f;
		save.SeVolume = 0f;
		SoundPlace.Build();
		SoundPlace.Manager.Play(10002);
		StartMission();
		var controller = Object.FindObjectOfType<SoundController>();
		Assert.Equal(-5f, SoundPlace.Db("BGMVolume"), 3);
		Assert.Equal(-80f, SoundPlace.Db("SEVolume"), 3);
		Assert.Equal(0f, SoundPlace.Db("VoiceVolume"), 3);
		// The BGM that was playing before the mission start is stopped.
		Assert.False(SoundPlace.Sources[Bgm].isPlaying);

		// A volume change on the save data reaches the mixer at once, and InitSoundVolumes puts
		// BGM back at 0 dB.
		save.VoiceVolume = 0.5f;
		Assert.Equal(-5f, SoundPlace.Db("VoiceVolume"), 3);
		save.InitSoundVolumes();
		Assert.Equal(0f, SoundPlace.Db("BGMVolume"), 3);

		Tap("Return");
		Status.Damage(30);
		Assert.True(SoundPlace.Manager.IsSEPlaying(20001));

		// Recovering energy plays 20004 and leaves 20003 silent.
		controller.OnRecoverEnergy(0f, 1f, true, true);
		Assert.True(SoundPlace.Manager.IsSEPlaying(20004));
		Assert.False(SoundPlace.Manager.IsSEPlaying(20003));
		SoundPlace.Manager.Play(1000402);
		// Pausing plays 50005 and stops the voice that was playing.
		controller.OnPause(true);
		Assert.True(SoundPlace.Manager.IsSEPlaying(50005));
		Assert.False(SoundPlace.Sources[Voice].isPlaying);
		SoundPlace.Manager.Play(10002);
		// Mission clear replaces the playing BGM with 11001.
		controller.OnMissionClear();
		Assert.Equal("11001", SoundPlace.Clip(Bgm));
	}
}
