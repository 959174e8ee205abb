/*
 * Runs a timed kill challenge that rewards items. SetParam loads the record for param and resets
 * the timer and counters. The countdown runs only after the Start message, and it stops when the
 * game is paused. When time runs out, the enemy timeline jumps to its end label and freezes, and
 * the kill count is reported. End spawns one item for each kill tier reached. In quest mode the
 * task does nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using ShootingEngine;

public class ShootupTimeGameStateTask : IGameStateTask
{
	/// <summary>
	/// Each tier is reached when killCount meets its threshold. int.MaxValue caps the count at
	/// three tiers unless the master data overwrites it.
	/// </summary>
	int[] rewardKills = new int[] { 100, 200, 500, int.MaxValue };
	ItemTypes[] rewardItems = new ItemTypes[] { ItemTypes.None, ItemTypes.Recovery, ItemTypes.BigRecovery, ItemTypes.BigRecovery };
	Vector3[] rewardPos = new Vector3[] { Vector3.zero, new Vector3(0, 0, 3), new Vector3(-5, 0, 3), new Vector3(5, 0, 3) };

	float time;
	int enemyCount;
	int killCount;
	bool start;
	bool end;
	ShootUpTimeMasterRecord shootUpInfo;
	TimeManager tm;
	


	public void Start(GameStatus status, int param)
	{
		if(QuestSelectMenuViewModel.questFlag)
		{
			return;
		}

		SetParam(status, param);
		start = false;
		end = false;
		status.Execute<IShootUpTimeEvent>((recieveTarget, y) => recieveTarget.OnStartShootUpTime());
		
		tm = UiUtil.Find("MissionCommon:EnemyTimeManager").GetComponent<TimeManager>();
		UiUtil.Find("MissionCommon:EnemyTimeManager/Camera/Field/Player").transform.localPosition = new Vector3(0, 0, -3);
		var shootUpReward = status.GetComponent<MasterData>().ShootUpTimeRewardMaster;
		int index = 0;
		// Master entries fill the thresholds in enumeration order, and the item for entry k goes
		// to slot k+1. Extra entries are ignored.
		foreach(var pair in shootUpReward)
		{
			if(index < rewardKills.Length)
			{
				rewardKills[index] = pair.Value.KillCount;
			}
			if(index + 1 < rewardItems.Length)
			{
				rewardItems[index + 1] = pair.Value.ItemType;
			}
			index++;
		}
	}
	
	public void End(GameStatus status)
	{
		if (tm != null)
		{
			tm.SetPlaySpeed(1f);
		}

		int rewardCount = GetRewardCount();
		ItemManager itemManager = UiUtil.FindComponent<ItemManager>("MissionCommon:EnemyTimeManager/Camera/Field/ItemManager");
		// Slot 0 is never spawned. With the default thresholds and 250 kills, the tiers 100 and
		// 200 are met, so Recovery spawns at (0,0,3) and BigRecovery at (-5,0,3).
		for(int i = 1; i <= rewardCount && i < rewardItems.Length; ++i)
		{
			itemManager.CreateItem(rewardItems[i], itemManager.transform.localToWorldMatrix.MultiplyPoint(rewardPos[i]));
		}

	}
	
	public void Update(GameStatus status)
	{
		if(status.IsPausing || QuestSelectMenuViewModel.questFlag)
		{
			return;
		}

		if(start && !end)
		{
			time -= Time.deltaTime;
			if(time <= 0)
			{
				time = 0;
				// Setting end stops further countdown and turns off shooting through IsShottable.
				end = true;
				tm.GoToLabel(shootUpInfo.EndLabel);
				tm.SetPlaySpeed(0);
				status.Execute<IShootUpTimeEvent>((recieveTarget, y) => recieveTarget.OnEndShootUpTime(killCount));
			}
			status.Execute<IShootUpTimeEvent>((recieveTarget, y) => recieveTarget.OnShootUpTime(time));
		}
	}
	
	public void Message(GameStatus status, params object[] param)
	{
		if (param[0] is ShootUpTimeTaskMessages)
        {
			var msg = (ShootUpTimeTaskMessages)param[0];
			switch (msg)
			{
				case ShootUpTimeTaskMessages.AddEnemy:
					if(status.State == GameStates.ShootUp)
					{
						enemyCount++;
					}
					break;
				case ShootUpTimeTaskMessages.KillEnemy:
					if(status.State == GameStates.ShootUp)
					{
						killCount++;
						Debug.LogFormat("Kill {0} / {1}", killCount, enemyCount);
						status.Execute<IShootUpTimeEvent>((recieveTarget, y) => recieveTarget.OnShootUpTimeKill(killCount, GetRewardCount()));
					}
					break;
				case ShootUpTimeTaskMessages.Start:
					start = true;
					break;
			}
		}
	}
	
	public bool IsControllable => true;
	
	public bool IsShottable => !end;
	
	public bool IsUIVisible => true;
	
	public object GetValue(GameStatus status, int index)
	{
		// Only index 0 carries data, the score bonus of the current record.
		if(index == 0)
		{
			return shootUpInfo.ScoreBonus;
		}
		else
		{
			return 0.0f;
		}
	}

	public void SetParam(GameStatus status, int param)
	{
		shootUpInfo = status.MasterData.ShootUpTimeMaster[param];
		time = shootUpInfo.Time;
		enemyCount = 0;
		killCount = 0;
	}

	int GetRewardCount()
	{
		int count = 0;
		for(; count < rewardKills.Length; ++count)
		{
			if(killCount < rewardKills[count])
			{
				break;
			}
		}
		// The count cannot go above the number of reward slots after slot 0.
		return Mathf.Min(rewardItems.Length - 1, count);
	}
}
