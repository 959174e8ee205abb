/*
 * Feeds the wasp's animator each frame from its timeline point, following repeat points, with
 * shot, ground, speed and smoothed steering and forward-speed values. During a player-aimed shot
 * it also yaws the body toward the player and returns that rotation through the ref parameter. The
 * position and rotation saved at the end feed the next call's speed and direction readings.
 */
using ShootingEngine;
using System.Linq;
using UnityEngine;

public class GiantWaspObject : FlyingObject
{
    private int animatorIdIsOnGround;
    private int animatorIdZSpeed;

    protected override void InitAnimator()
    {
        if (animator == null)
        {
            this.animatorIdIsOnGround = Animator.StringToHash("IsOnGround");
            this.animatorIdZSpeed = Animator.StringToHash("ZSpeed");
        }
        base.InitAnimator();
    }

    protected override void UpdateAnimator(TimeLineObject tlo, int localTime, ref Vector3 position, ref Quaternion rotation)
    {
        if (!IsActive || !gameObject.activeSelf) return;

        gameObject.SetActive(true);
        InitAnimator();
        Init();

        // A repeat point maps the time back into its repeated span, and the point is looked up
        // again at that mapped time.
        TimeObject tlObject = tlo.GetPointAtTime(localTime);
        if (tlObject is RepeatObject)
        {
            RepeatObject ro = (RepeatObject)tlObject;
            localTime = ro.GetRepeadtLocalTime(localTime);
            tlObject = tlo.GetPointAtTime(localTime);
        }

        bool isShot = false;
        bool isJumpBegin = false;
        bool isJumpEnd = false;
        bool isOnGround = false;

        transform.position = position;
        transform.rotation = rotation;

        // Ground counts only if stage geometry lies within one unit below a point one unit above
        // the body.
        isOnGround = Physics.Raycast(transform.position + transform.up, -transform.up, 1f, CollisionUtil.StageMask);

        ShotPointObject shotObj = null;
        if (tlObject != null)
        {
            shotObj = tlObject as ShotPointObject;
            if (shotObj != null && enemyShotManager.IsShotAvailable(shotObj.PresetID))
            {
                isShot = true;
            }
        }

        float moveSpeed = 0f;
        // A zero vector is treated as an unset position; dividing by a zero deltaTime gives
        // infinity, which is reset to 0.
        if (prevPosition != Vector3.zero && position != Vector3.zero)
        {
            moveSpeed = Vector3.Distance(prevPosition, position) / Time.deltaTime;
            if (float.IsInfinity(moveSpeed))
            {
                moveSpeed = 0f;
            }
        }

        AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);
        float speed = 1f;
        if (stateInfo.IsName("Walk") && moveSpeed > 0.01f)
        {
            // Walk playback follows real speed, e.g. moveSpeed 4 with WalkAnimationSpeed 2 plays
            // at double rate.
            speed = moveSpeed / WalkAnimationSpeed;
        }
        animator.speed = speed;

        float dir = 0;
        // The previous position in the body's local space gives the steering input: x clamped to
        // [-1, 1] times 5 yields a target in [-5, 5].
        Vector3 localPosition = transform.worldToLocalMatrix.MultiplyPoint(prevPosition);
        localPosition.x = Mathf.Clamp(localPosition.x, -1, 1);
        dir += localPosition.x * 5f;
        float deltaDir = 0.5f * Time.deltaTime;
        float oldDir = animator.GetFloat(animatorIdDir);
        // Moves 25% toward the target, then caps the change at 0.5 per second; at deltaTime 0.02
        // that is at most 0.01 per frame.
        dir = Mathf.Lerp(oldDir, dir, 0.25f);
        dir = Mathf.Clamp(dir, oldDir - deltaDir, oldDir + deltaDir);

        // Forward speed is the negated local z times 5, clamped to [-5, 5] and smoothed the same
        // way with a cap of 1 per second.
        float zSpeed = Mathf.Clamp(localPosition.z * -5f, -5f, 5f);
        float deltaZSpeed = 1f * Time.deltaTime;
        float oldZSpeed = animator.GetFloat(animatorIdZSpeed);
        zSpeed = Mathf.Lerp(oldZSpeed, zSpeed, 0.25f);
        zSpeed = Mathf.Clamp(zSpeed, oldZSpeed - deltaZSpeed, oldZSpeed + deltaZSpeed);

        animator.SetFloat(animatorIdDir, dir);
        animator.SetBool(animatorIdIsShot, isShot);
        animator.SetBool(animatorIdIsJumpBegin, isJumpBegin);
        animator.SetBool(animatorIdIsJumpEnd, isJumpEnd);
        animator.SetBool(animatorIdIsOnGround, isOnGround);

        animator.SetFloat(animatorIdMoveSpeed, moveSpeed);
        animator.SetFloat(animatorIdZSpeed, zSpeed);

        if (IsBoss)
        {
            if (gameStatus == null)
            {
                gameStatus = UiUtil.FindComponent<GameStatus>("MissionCommon:GameStatus");
            }

            // Bosses enter the dead state once the mission state is MissonClear.
            animator.SetBool(animatorIdIsDead, gameStatus.State == GameStates.MissonClear);
        }

        if (isShot && player != null)
        {
            FlashShot(localTime, shotObj);
            if (enemyShotManager.GetShotAim(shotObj.PresetID) == EnemyShotAim.Player)
            {
                // rate ramps 0 to 1 over EmitTime, then fades. With TimeLength 100 and EmitTime
                // 20, elapsed 10 gives 0.5 and elapsed 90 gives 1 - 10/20 = 0.5; with EmitTime 60,
                // elapsed 80 gives 1 - 20/40 = 0.5.
                float rate = 0f;
                int elapsed = localTime - shotObj.StartTime;
                if (elapsed <= shotObj.EmitTime)
                {
                    rate = (float)elapsed / shotObj.EmitTime;
                }
                else if (shotObj.EmitTime > shotObj.TimeLength / 2)
                {
                    rate = Mathf.Max(0, 1 - (float)(elapsed - shotObj.EmitTime) / (shotObj.TimeLength - shotObj.EmitTime));
                }
                else
                {
                    int fadeOutStartTime = shotObj.TimeLength - shotObj.EmitTime;
                    if (elapsed > fadeOutStartTime)
                    {
                        rate = Mathf.Max(0, 1 - (float)(elapsed - fadeOutStartTime) / shotObj.EmitTime);
                    }
                    else
                    {
                        rate = 1f;
                    }
                }

                if (!QuestSelectMenuViewModel.questFlag)
                {
                    Vector3 lookDir = transform.worldToLocalMatrix.MultiplyPoint(player.transform.position);
                    // The player angle from MathUtil.Get2DAngle, shifted by 180 degrees, is
                    // clamped to ±45 and scaled by rate, so the turn eases in and out with the
                    // shot.
                    float deg = MathUtil.Get2DAngle(lookDir.x, lookDir.z) + 180f;
                    deg = MathUtil.Clamp(deg, -45f, 45f);
                    deg *= rate;
                    rotation = Quaternion.Euler(transform.rotation.eulerAngles + Vector3.up * deg);

                    transform.rotation = rotation;
                }
                else
                {
                    Vector3 lookDir = transform.worldToLocalMatrix.MultiplyPoint(player.transform.position);
                    float deg = MathUtil.Get2DAngle(lookDir.x, lookDir.z) + 180f;
                    deg = MathUtil.Clamp(deg, -45f, 45f);
                    deg *= rate;
                    rotation = Quaternion.Euler(transform.rotation.eulerAngles + Vector3.up * deg);

                    transform.rotation = rotation;
                }
            }
        }

        FlashShotEnd(shotObj);
        prevPosition = transform.position;
        prevRotation = transform.rotation;
    }
}
