/*
 * Each interface extends IEventSystemHandler, so ExecuteEvents can find a component that
 * implements it on a target GameObject and call these methods there.
 */
using UnityEngine.EventSystems;

// Boss and stage-piece events, delivered through ExecuteEvents or GameStatus.Execute<T>.

public interface IBossPhaseChangedEvent : IEventSystemHandler
{
	void OnBossPhaseChanging(int phase, int maxPhase);
	void OnBossPhaseChanged(int phase, int maxPhase);
}

public interface IBossLifeGaugeEvent : IEventSystemHandler
{
	void OnShowBossLifeGauge(bool show);
	void OnBossLifeGaugeChanged(float life);
}

public interface IBossBigDamageEvent : IEventSystemHandler
{
	/// <summary>bossIndex -1 means every boss.</summary>
	void OnBossBigDamage(bool isDead, float timeLength = 0f, int bossIndex = -1);
}

public interface IMotherShipPartBody : IEventSystemHandler
{
	/// <summary>
	/// The state comes back through an out parameter, so a caller sending this via an ExecuteEvents
	/// callback can still read the answer.
	/// </summary>
	void IsAttack(out bool attack);
	void SetAttack(bool attack);
}

public interface IPillarBreakEvent : IEventSystemHandler
{
	void OnPillarBreak(StageDropPartPillar pillar);
}
