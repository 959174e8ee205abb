using System.Collections.Generic;
using UnityEngine;
using ShootingEngine;

/// <summary>
/// Boss fight state. The boss records of the mission and difficulty (MasterData.BossMaster, in
/// ID order) are the phases of the fight: record i holds the life of boss index i. Damage
/// reported for a record with SeparateLife goes to that record's own life; any other damage
/// goes to the current phase. When the current phase's life runs out the boss takes big damage,
/// its Score is added and its DropItem dropped, and after JumpDelay seconds the main timeline
/// jumps to its Label; the next phase begins when the timeline sends StartPhase. The last phase
/// beaten wins the fight (in a quest this clears the boss quest). The param is the boss model's
/// rendering mode (ModelRenderingMode, 0 for none).
/// </summary>
public class Mission1BossGameStateTask : IGameStateTask
{
	/// <summary>Value keys besides the boss indexes and BossGameStateTaskMessages.</summary>
	const int DeadKey = 1000;
	const int ActiveBossIdKey = 3000;
	const int BeatenKey = 4000;

	List<BossMasterRecord> bosses = new List<BossMasterRecord>();
	float[] lives = new float[0];
	bool loaded;
	bool started;
	int phase;
	/// <summary>The phase waiting for StartPhase, -1 when no change is under way.</summary>
	int nextPhase = -1;
	bool beaten;
	bool controllable = true;
	int renderingMode;
	float jumpTimer = -1f;
	string jumpLabel;

	public void Start(GameStatus status, int param)
	{
		// Every fight starts with full lives, also after an earlier one.
		loaded = false;
		Load(status);
		started = true;
		phase = 0;
		nextPhase = -1;
		beaten = false;
		controllable = true;
		jumpTimer = -1f;
		SetParam(status, param);
		status.Execute<IBossLifeGaugeEvent>((recieveTarget, y) => recieveTarget.OnShowBossLifeGauge(bosses.Count > 0));
		status.Execute<IBossPhaseChangedEvent>((recieveTarget, y) => recieveTarget.OnBossPhaseChanged(phase, bosses.Count));
		SendLife(status);
	}

	public void End(GameStatus status)
	{
		started = false;
		jumpTimer = -1f;
		renderingMode = 0;
		status.Execute<IBossLifeGaugeEvent>((recieveTarget, y) => recieveTarget.OnShowBossLifeGauge(false));
	}

	public void Update(GameStatus status)
	{
		if (status.IsPausing || jumpTimer < 0f)
		{
			return;
		}
		jumpTimer -= Time.deltaTime;
		if (jumpTimer <= 0f)
		{
			jumpTimer = -1f;
			var tm = UiUtil.FindComponent<TimeManager>("MissionCommon:EnemyTimeManager");
			if (tm != null)
			{
				tm.GoToLabel(jumpLabel);
			}
		}
	}

	public void Message(GameStatus status, params object[] param)
	{
		// Other tasks' messages (enums) also arrive here and are ignored.
		if (param == null || param.Length == 0 || !(param[0] is int))
		{
			return;
		}
		int msg = (int)param[0];
		if (msg == BossGameStateTaskMessages.BossLifeChanged)
		{
			Damage(status, System.Convert.ToSingle(param[1]), param.Length > 2 ? System.Convert.ToInt32(param[2]) : phase);
		}
		else if (msg == BossGameStateTaskMessages.ChanceToNextFase)
		{
			BeginPhaseChange(status, param.Length > 1 ? System.Convert.ToInt32(param[1]) : phase + 1);
		}
		else if (msg == BossGameStateTaskMessages.StartPhase)
		{
			if (nextPhase >= 0)
			{
				phase = nextPhase;
				nextPhase = -1;
				status.Execute<IBossPhaseChangedEvent>((recieveTarget, y) => recieveTarget.OnBossPhaseChanged(phase, bosses.Count));
				SendLife(status);
			}
		}
		else if (msg == BossGameStateTaskMessages.Controllable)
		{
			controllable = param.Length > 1 && System.Convert.ToInt32(param[1]) != 0;
		}
	}

	public bool IsControllable => controllable;

	public bool IsShottable => controllable;

	public bool IsUIVisible => true;

	/// <summary>
	/// Boss index i gives its life (float), 1000 + i whether it is dead, 3000 the ID of the boss
	/// record being fought (0 outside the fight), 4000 whether the last phase is beaten. Lives are
	/// full before the fight starts.
	/// </summary>
	public object GetValue(GameStatus status, int index)
	{
		Load(status);
		if (index == BossGameStateTaskMessages.LifePoint)
		{
			return phase < lives.Length ? lives[phase] : 0f;
		}
		if (index == BossGameStateTaskMessages.LifePointRate)
		{
			return LifePointRate;
		}
		if (index == BossGameStateTaskMessages.RenderingMode)
		{
			return renderingMode;
		}
		if (index == ActiveBossIdKey)
		{
			return started && phase < bosses.Count ? bosses[phase].ID : 0;
		}
		if (index == BeatenKey)
		{
			return beaten;
		}
		if (index >= DeadKey && index < ActiveBossIdKey)
		{
			int i = index - DeadKey;
			return i < lives.Length && lives[i] <= 0f;
		}
		if (index >= 0 && index < lives.Length)
		{
			return lives[index];
		}
		return 0.0f;
	}

	public void SetParam(GameStatus status, int param)
	{
		renderingMode = param;
	}

	float LifePointRate
	{
		get
		{
			if (phase >= lives.Length || bosses[phase].Life <= 0f)
			{
				return 0f;
			}
			return lives[phase] / bosses[phase].Life;
		}
	}

	void Load(GameStatus status)
	{
		if (loaded || status.MasterData == null || status.MasterData.BossMaster == null)
		{
			return;
		}
		loaded = true;
		bosses.Clear();
		bosses.AddRange(status.MasterData.BossMaster.Values);
		bosses.Sort((a, b) => a.ID.CompareTo(b.ID));
		lives = new float[bosses.Count];
		for (int i = 0; i < lives.Length; i++)
		{
			lives[i] = bosses[i].Life;
		}
	}

	void SendLife(GameStatus status)
	{
		float rate = LifePointRate;
		status.Execute<IBossLifeGaugeEvent>((recieveTarget, y) => recieveTarget.OnBossLifeGaugeChanged(rate));
	}

	void Damage(GameStatus status, float ap, int bossIndex)
	{
		// No damage between phases or after the win.
		if (!started || beaten || nextPhase >= 0 || phase >= lives.Length)
		{
			return;
		}
		int target = (bossIndex >= 0 && bossIndex < lives.Length && bosses[bossIndex].SeparateLife) ? bossIndex : phase;
		if (lives[target] <= 0f)
		{
			return;
		}
		lives[target] = Mathf.Max(0f, lives[target] - ap);
		if (target == phase)
		{
			SendLife(status);
		}
		if (lives[target] > 0f)
		{
			return;
		}

		var record = bosses[target];
		if (record.Score > 0)
		{
			status.AddScore(record.Score);
		}
		if (record.DropItem != ItemTypes.None)
		{
			var itemManager = UiUtil.FindComponent<ItemManager>("MissionCommon:EnemyTimeManager/Camera/Field/ItemManager");
			if (itemManager != null)
			{
				itemManager.CreateItem(record.DropItem, itemManager.transform.position);
			}
		}
		if (target != phase)
		{
			// A boss with its own life falls without ending the phase.
			status.Execute<IBossBigDamageEvent>((recieveTarget, y) => recieveTarget.OnBossBigDamage(true, 0f, target));
			return;
		}

		bool last = phase >= bosses.Count - 1;
		status.Execute<IBossBigDamageEvent>((recieveTarget, y) => recieveTarget.OnBossBigDamage(last, record.JumpDelay, target));
		if (last)
		{
			beaten = true;
			if (QuestSelectMenuViewModel.questFlag)
			{
				var questGameStatus = UiUtil.FindComponent<QuestGameStatus>("MissionCommon:QuestGameStatus");
				if (questGameStatus != null)
				{
					questGameStatus.SendGameStateTaskMessage(BossQuestStateTaskMessages.BossEvent);
				}
			}
		}
		else
		{
			BeginPhaseChange(status, phase + 1);
		}
		if (!string.IsNullOrEmpty(record.Label))
		{
			jumpLabel = record.Label;
			jumpTimer = Mathf.Max(0f, record.JumpDelay);
		}
	}

	/// <summary>
	/// The boss starts changing to phase next (a value not after the current phase means the
	/// following one); StartPhase completes the change.
	/// </summary>
	void BeginPhaseChange(GameStatus status, int next)
	{
		if (next <= phase)
		{
			next = phase + 1;
		}
		if (!started || next >= bosses.Count)
		{
			return;
		}
		nextPhase = next;
		status.Execute<IBossPhaseChangedEvent>((recieveTarget, y) => recieveTarget.OnBossPhaseChanging(next, bosses.Count));
	}
}
