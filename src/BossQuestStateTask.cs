/*
 * Handles the boss quest state: on start it announces the quest to listeners with -1 for both
 * count and time, and while a quest is selected a BossEvent message moves the quest to the clear
 * state.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BossQuestStateTask : IQuestGameStateTask{

	public void Awake (QuestGameStatus status, int param){
	}


	public void Start (QuestGameStatus status, int param){
		status.Execute<IQuestEvent> (recieveTarget =>
		                             {
										recieveTarget.OnStartQuest(status.State,-1,-1);
		});
	}

	public void End (QuestGameStatus status)
	{
	}

	public void Update (QuestGameStatus status)
	{
	}

	public void Message (QuestGameStatus status, params object[] param)
	{
		if ( param [0] is BossQuestStateTaskMessages == false) return;
		if (param [0] is BossQuestStateTaskMessages && QuestSelectMenuViewModel.questFlag) {
			var task = (BossQuestStateTaskMessages)param [0];
			switch (task) {
			case BossQuestStateTaskMessages.BossEvent:
				// The state switch comes first so that the QuestEnd message below reaches the
				// clear task, because SendGameStateTaskMessage always goes to the current task.
				status.ChageGameStatus(QuestStates.QuestClear,0);
				status.SendGameStateTaskMessage(QuestClearStateTaskMessages.QuestEnd);
				break;
	
			}
		}
	}


	public bool IsControllable {
		get {
			return false;
		}
	}

	public bool IsShottable{
		get {
			return false;
		}
	}

	public bool IsUIVisible {
		get {
			return true;
		}
	}


	public object GetValue(QuestGameStatus status, int index)
	{

		return 0.0f;
	}

	public void SetParam (QuestGameStatus status,int param)
	{

	}
}
