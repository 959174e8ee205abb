/*
 * Makes this object trail a target transform at a speed chosen from its SpeedType and the selected
 * quest. It starts on the target and moves toward it each frame.
 */
using UnityEngine;


public class SparkLaunchersShot : MonoBehaviour
{
    [SerializeField]
    private Transform target;

    [SerializeField]
    private SpeedType type;

    private Vector3 velocity;
    public float moveSpeed = 5.0f;
    public float attenuation = 0.5f;

    /// <summary>
    /// Calling this again snaps the object back onto the target and re-picks the speed for the
    /// quest now selected.
    /// </summary>
    public void Init()
    {
        // 棒立ち対策
        Awake();
    }

    private void Awake()
    {
        transform.position = target.position;

        switch (type)
        {
            case SpeedType.Normal:
                moveSpeed = 10f;
                break;
            case SpeedType.Slow:
                if (QuestSelectMenuViewModel.questData.Id == 1047)
                {
                    moveSpeed = 3f;
                }
                else if (QuestSelectMenuViewModel.questData.Id == 1032 || QuestSelectMenuViewModel.questData.Id == 1044)
                {
                    moveSpeed = 7f;
                }
                else
                {
                    moveSpeed = 10f;
                }
                break;
            default:
                break;
        }
    }
        

    private void Update()
    {
        if (ShootingUI.questStartFlag)
        {
            transform.position = target.position;
        }

        // MoveTowards never overshoots: at 3 units per second and 60 frames per second, the object
        // moves at most 0.05 per frame. While questStartFlag is set, the snap above makes this
        // step do nothing.
        transform.position = Vector3.MoveTowards(transform.position, target.position, moveSpeed * Time.deltaTime);
    }
}
