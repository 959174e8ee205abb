/*
 * Shows the model for the current weapon when the mission starts, and switches models whenever a
 * weapon is selected.
 */
using UnityEngine;

public class WeaponChanger : MonoBehaviour ,IWeaponSelectedEvent{

	[SerializeField]
	private GameObject[] weapons;

	// Use this for initialization
	public void Start ()
	{
		var status=UiUtil.FindComponent<GameStatus>("MissionCommon:GameStatus");
		if(status!=null)
		{
				if(QuestSelectMenuViewModel.questFlag)
				{
					var questData=QuestSelectMenuViewModel.questData;
					if(questData.MainType==QuestStates.MoveQuest||questData.MainType==QuestStates.EndureQuest)
					{
						//何もプレビューしない
						return;
					}
						
					// These four quests, and any move or endure quest, start with no weapon model
					// shown.
					if(questData.Id!=1002&&questData.Id!=1022&&questData.Id!=1028&&questData.Id!=1042)
					{
						OnWeaponSelected(null,status.CurrWeapon);
					}
				}
				else
					OnWeaponSelected(null,status.CurrWeapon);
				
		}
	}

	public void OnWeaponSelected(WeaponMasterRecord oldWeapon, WeaponMasterRecord newWeapon)
	{
		for (int i = 0; i < weapons.Length; i++)
		{
			// Only the entry at TypeID stays active. For example, TypeID 2 shows weapons[2] and
			// hides the rest.
			weapons[i].SetActive(i == newWeapon.TypeID);		
		}
	}
}
