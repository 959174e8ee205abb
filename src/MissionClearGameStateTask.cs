/*
 * Plays the clear sequence after a mission or a quest is won. Start drops time to half speed,
 * sends the boss big-damage event twice one second apart, and schedules the clear event and a
 * return to normal speed four seconds later. In quest mode it also sets the quest UI status to
 * cleared and saves progress and medals. Update waits until the end flag is set by the MissionEnd
 * message, or until skip mode has run for more than 5 seconds. It then acts on Submit by fading
 * out and loading the next scene.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;


public class MissionClearGameStateTask : IGameStateTask
{
	private bool end = false;
	/// <summary>
	/// Submit is accepted once the MissionEnd message sets end, or when skip mode (param 1) is on
	/// and skipTime has passed 5 seconds.
	/// </summary>
	private bool isEnd { get { return end || (skip && skipTime > 5f); } }

	private bool skip = false;
	private float skipTime = 0.0f;


	public void Start(GameStatus status, int param)
	{
		if(!QuestSelectMenuViewModel.questFlag)
		{
			DOVirtual.DelayedCall(4f, () =>
			{
				status.Execute<IMissionClearEvent>((recieveTarget, y) => recieveTarget.OnMissionClear());
				Time.timeScale = 1f;
			});

			end = false;
			// Half speed gives the slow-motion finish; the 4 second callback, the Submit handlers
			// and End each set it back to 1.
			Time.timeScale = 0.5f;
			SetParam(status, param);
			// The same event with a false flag is sent now and again after 1 second.
			status.Execute<IBossBigDamageEvent>((recieveTarget, y) => recieveTarget.OnBossBigDamage(false, 0.0f, -1));
			DOVirtual.DelayedCall(1f, () => { status.Execute<IBossBigDamageEvent>((recieveTarget, y) => recieveTarget.OnBossBigDamage(false, 0.0f, -1)); });
		}

		else
		{
			DOVirtual.DelayedCall(4f, () =>
			{
				status.Execute<IQuestClearEvent>((recieveTarget, y) => recieveTarget.OnQuestClear());
				Time.timeScale = 1f;
			});

			end = false;
			Time.timeScale = 0.5f;
			SetParam(status, param);
			status.Execute<IBossBigDamageEvent>((recieveTarget, y) => recieveTarget.OnBossBigDamage(false, 0.0f, -1));
			DOVirtual.DelayedCall(1f, () => { status.Execute<IBossBigDamageEvent>((recieveTarget, y) => recieveTarget.OnBossBigDamage(false, 0.0f, -1)); });
			// The quest UI status is switched to QuestClear before progress is written in IsClear.
			var questGameStatus = UiUtil.FindComponent<QuestGameStatus>("MissionCommon:QuestGameStatus");
			questGameStatus.ChageGameStatus(QuestStates.QuestClear);

			IsClear(status);

		}	

	}

	/// <summary>
	/// Marks the quest cleared and checks each medal on its own, then saves once. The weapon medal
	/// matches in either slot order, so medals 3 and 7 with WeaponIds [7, 3] qualify. The armor
	/// medal needs Armor of at least ArmorMedal.
	/// </summary>
	private void IsClear(GameStatus status)
	{
		var data = QuestSelectMenuViewModel.questData;
		Singleton<SaveData>.Instance.SetQuestProgress(data.Id, QuestProgress.QuestClear);


		if (data.Id == 1050)
		{
			QuestGameStatus questGameStatus = UiUtil.FindComponent<QuestGameStatus>("MissionCommon:QuestGameStatus");

			// Quest 1050 awards its medal for staying at or under the boost limit; a BoostCount of
			// 2 with CountMedal 3 earns it.
			if (questGameStatus.BoostCount <= data.CountMedal)
			{
				Singleton<SaveData>.Instance.SetQuestWeaponMedalProgress(data.Id, QuestProgress.QuestClear);
			}
		}

		if ((status.WeaponIds[0] == data.WeaponMedal1 && status.WeaponIds[1] == data.WeaponMedal2) ||
		    (status.WeaponIds[0] == data.WeaponMedal2 && status.WeaponIds[1] == data.WeaponMedal1))
		{
			Singleton<SaveData>.Instance.SetQuestWeaponMedalProgress(data.Id, QuestProgress.QuestClear);
		}

		if (status.Armor >= data.ArmorMedal)
		{
			Singleton<SaveData>.Instance.SetQuestAromrMedalProgress(data.Id, QuestProgress.QuestClear);
		}

		Singleton<SaveData>.Instance.SaveUser();
	}

	public void End(GameStatus status)
	{
		Time.timeScale = 1f;
	}

	public void Update(GameStatus status)
	{
		// Time.deltaTime is scaled, so at 0.5 time scale skipTime grows at half the real rate. It
		// is reset only on Submit, not in Start.
		skipTime += Time.deltaTime;
		if(isEnd && SystemManager.Instance.GamePad.GetKeyDown(InputKeys.Submit))
		{
			if(!QuestSelectMenuViewModel.questFlag)
			{
				Debug.LogWarning("MissionClear");
				// Clearing end and skip makes isEnd false, so further Submit presses during the
				// fade do not start a second fade.
				end = false;
				skip = false;
				skipTime = 0f;
				Time.timeScale = 1f;
				UiUtil.FindComponent<ShootingUI>("MissionCommon:Canvas").Fade(1, 1f, () => {
					SingletonMonoBehaviour <CommonData>.Instance.ClearMission(status.MasterData.WeaponRewardMaster);
					SingletonMonoBehaviour<SoundManager>.Instance.StopVoice();
					// ClearMission runs first, so IsGameClear reflects this mission when choosing
					// between the Ending and MenuManager scenes.
					if (SingletonMonoBehaviour<CommonData>.Instance.IsGameClear)
					{
						SystemManager.Instance.LoadScene("Ending");
					}
					else
					{
						SystemManager.Instance.LoadScene("MenuManager");
					}
				});

			}

			else
			{
				end = false;
				skip = false;
				skipTime = 0f;
				Time.timeScale = 1f;
				var fadeObj = UiUtil.FindComponent<Fade>("MissionCommon:QuestFadeCanvas");
				// The quest path uses the clear-type fade starting from a cutout of 0, not the
				// ShootingUI fade.
				fadeObj.GetComponent<FadeImage>().Type = FadeType.ClearFade;
				fadeObj.GetComponent<Fade>().cutoutRange = 0f;
                fadeObj.FadeIn(0.7f, () =>
				{ 
					//音声停止
					SingletonMonoBehaviour<SoundManager>.Instance.StopVoice();
					SingletonMonoBehaviour<CommonData>.Instance.QuestResult = MissionResuts.Clear;
					// The quest is marked cleared and saved again inside the fade callback, before
					// the menu scene loads 0.1 seconds later.
					Singleton<SaveData>.Instance.SetQuestProgress(QuestSelectMenuViewModel.questData.Id, QuestProgress.QuestClear);
					Singleton<SaveData>.Instance.SaveUser();
					DOVirtual.DelayedCall(0.1f, () => { SystemManager.Instance.LoadScene("MenuManager"); });
				});
			}
		}
	}

	public void Message(GameStatus status, params object[] param)
	{
		// Only a MissionClearStateTaskMessages value in the first argument is handled; other
		// messages are ignored, and an empty array would throw.
		if (param[0] is MissionClearStateTaskMessages)
        {
			var msg = (MissionClearStateTaskMessages)param[0];
			switch(msg)
            {
				case MissionClearStateTaskMessages.MissionEnd:
					// MissionEnd pauses the game and allows Submit to end the state.
					Pauser.Pause();
					status.Execute<IMissionClearEvent>((recieveTarget, y) => recieveTarget.OnMissionEnd());
					end = true;
					break;
            }
        }
	}

	public bool IsControllable => false;
	
	public bool IsShottable => false;
	
	public bool IsUIVisible => true;
	
	/// <summary>
	/// The index is ignored; the caller always gets whether Submit is currently accepted.
	/// </summary>
	public object GetValue(GameStatus status, int index)
	{
		return isEnd;
	}

	public void SetParam(GameStatus status, int param)
	{
		skip = param == 1;
	}
}
