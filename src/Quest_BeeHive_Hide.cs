/*
 * Hides every object in beehiveObj while a quest is running with Id 1042, 1035 or 1050. For other
 * quests, Init reactivates each hive's children and reinitializes the StageDropPartPillar
 * components found under this object. Awake only applies the hiding step, so Init is what restores
 * the stage for other quests.
 */
using UnityEngine;


public class Quest_BeeHive_Hide : MonoBehaviour
{
    [SerializeField]
    GameObject[] beehiveObj;

    public void Init()
    {       
        // When the quest flag is off, neither branch runs and every hive keeps its current state.
        if(QuestSelectMenuViewModel.questFlag){            
            if(QuestSelectMenuViewModel.questData.Id == 1042 || QuestSelectMenuViewModel.questData.Id == 1035
                || QuestSelectMenuViewModel.questData.Id == 1050){                
                foreach(var hive in beehiveObj){                      
                        hive.SetActive(false);                                                     
                }
            }else{             
                foreach(var hive in beehiveObj){
                    for(int i = 0;i < hive.transform.childCount; i++){
                            hive.transform.GetChild(i).gameObject.SetActive(true);
                        }
                }

                // Passing false skips inactive objects, so this runs after the children are
                // activated; pillars under a hive that is itself inactive are still skipped.
                StageDropPartPillar[] childrenScripts = this.GetComponentsInChildren<StageDropPartPillar>(false);

                foreach (StageDropPartPillar child in childrenScripts)
                {
                    child.Initialize();
                }
            }            
        }
    }

    void Awake()
    {
        if(QuestSelectMenuViewModel.questFlag){            
            if(QuestSelectMenuViewModel.questData.Id == 1042 || QuestSelectMenuViewModel.questData.Id == 1035
                || QuestSelectMenuViewModel.questData.Id == 1050){                
                foreach(var hive in beehiveObj){                      
                        hive.SetActive(false);                                                     
                }            
            }
        }
    }
}
