/*
 * Declares receiver interfaces for quest events; as IEventSystemHandler types, one component may
 * implement several.
 */
using UnityEngine;
using UnityEngine.EventSystems;

// Quest events, delivered by QuestGameStatus.Execute<T> (or GameStatus.Execute<T>).

public interface IQuestClearEvent : IEventSystemHandler
{
	void OnQuestClear();
	void OnQuestEnd();
}

public interface IQuestFailedEvent : IEventSystemHandler
{
	void OnQuestFailed();
}

public interface IQuestEvent : IEventSystemHandler
{
	void OnStartQuest(QuestStates type, int count, float time);
}

public interface ICountQuestEvent : IEventSystemHandler
{
	/// <summary>
	/// limitCount has a default of -1, so a caller may pass only the new and old counts.
	/// </summary>
	void OnQuestCheckCount(int count, int oldCount, int limitCount = -1);
	void OnCountQuestTime(float time);
	void OnFastShooting();
}

public interface ITimeQuestEvent : IEventSystemHandler
{
	void OnQuestCheckTime(float time, float oldTime);
}

public interface ITraining_FastShot : IEventSystemHandler
{
	void OnTime(bool flag);
}

public interface IRescueQuestEvent : IEventSystemHandler
{
	void OnRescue(Vector3 worldPos);
}
