/*
 * Shows a lock-on frame above the player and automatically locks enemies that are inside it and in
 * line of sight. Start collects the enemy-layer children of every TimeManager and sizes the
 * per-enemy arrays to match. SetMaxLockCount must run before UpdateLockOn, which reads
 * lockEnemyIndex. Each frame, the code times how long each enemy has been in the frame, locks it
 * after lockTime, and places icon child slot + 1 on it. An enemy that leaves is unlocked, and a
 * freed slot goes to the enemy waiting longest. LateUpdate eases the frame's size toward a target
 * set by the homing button.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// ターゲット表示
/// </summary>
public class TargetUI : MonoBehaviour, IStateChangedEvent
{
    /// <summary>
    /// While homing is held, RectSize is the frame's target height, and the target width is
    /// RectSize * 16 / 9. It also offsets the frame vertically in LateUpdate.
    /// </summary>
    public float RectSize { get; set; }

    /// <summary>
    /// 主人公
    /// </summary>
    [SerializeField]
    private Player player;

    /// <summary>
    /// 敵ターゲット表示
    /// </summary>
    [SerializeField]
    private RectTransform rectTarget;
    /// <summary>
    /// ターゲットマークスピード
    /// </summary>
    private const float targetRotationSpeed = 72f;

    /// <summary>
    /// This is the preferred gap from the player's position up to the frame's bottom edge.
    /// LateUpdate lowers it when the frame would pass 850 units.
    /// </summary>
    [SerializeField]
    private float rectPosY = 300f;

    /// <summary>
    /// UIのキャンバス
    /// </summary>
    private Canvas canvas;

    /// <summary>
    /// 敵の画面内発見から自動ロックオンまでの時間
    /// </summary>
    const float lockTime = 0.1f;
    /// <summary>
    /// 敵の画面内発見時刻
    /// </summary>
    float[] lockStartTime;

    /// <summary>
    /// 敵コライダー
    /// </summary>
    Transform[] lockCollider;
    // ロックオン中の敵のインデックス
    int[] lockEnemyIndex;
    // ロックオン中の敵の数
    int lockCount;
    // 敵のレイヤー
    int enemyLayer;
    // レイキャストの当たり判定に使うレイヤー
    int layerMask;

    /// <summary>
    /// 敵のリスト
    /// </summary>
    EnemyManager enemyManager = new EnemyManager();

    /// <summary>
    /// Entering the Event state hides the frame and all icons and empties every slot. Leaving it
    /// shows the frame again. lockStartTime is not cleared here, and UpdateLockOn returns early
    /// while the frame is hidden.
    /// </summary>
    public void OnStateChanged(GameStates oldState, GameStates newState) {
        if (newState == GameStates.Event && oldState != GameStates.Event) {
            rectTarget.gameObject.SetActive(false);
            if (lockEnemyIndex != null)
            {
                for (int i = 0; i < lockEnemyIndex.Length; i++)
                {
                    // The icon for slot i is child i + 1; child 0 is never used as an icon.
                    Transform icon = base.transform.GetChild(i + 1);
                    icon.gameObject.SetActive(false);
                    lockEnemyIndex[i] = -1;
                }
            }
            lockCount = 0;
        }
        if (newState != GameStates.Event && oldState == GameStates.Event) {
            rectTarget.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// ターゲットの表示をオンにする
    /// </summary>
    public void ActivateTarget()
    {
        rectTarget.gameObject.SetActive(true);
    }

    /// <summary>
    /// 最大ロック数を設定する
    /// </summary>
    public void SetMaxLockCount(int max) {
        // Icons for the old slot count are hidden before the array is replaced, because the new
        // count may be smaller. This transform needs at least max + 1 children.
        if (lockEnemyIndex != null) {
            for (int i = 0; i < lockEnemyIndex.Length; i++) {
                Transform icon = base.transform.GetChild(i + 1);
                icon.gameObject.SetActive(false);
            }
        }
        lockEnemyIndex = new int[max];
        for (int i = 0; i < lockEnemyIndex.Length; i++) {
            lockEnemyIndex[i] = -1;
        }
        lockCount = 0;
    }

    /// <summary>
    /// ロックオン中の敵を取得する
    /// </summary>
    /// <param name="index">取得する敵のインデックス</param>
    public Transform GetTarget(int index) {
        // Returns null when no slot array exists, the index is out of range, or the slot is empty.
        if (lockEnemyIndex == null) {
            return null;
        }
        if (index < 0 || index >= lockEnemyIndex.Length) {
            return null;
        }
        if (lockEnemyIndex[index] == -1) {
            return null;
        }
        // lockCollider holds the collider transform last seen inside the frame for that enemy.
        // ResetLockTime sets it back to null.
        return lockCollider[lockEnemyIndex[index]];
    }

    /// <summary>
    /// 起動時処理
    /// </summary>
    private void Awake()
    {
        // The object starts inactive. The raycast mask covers Enemy and Stage, so stage geometry
        // can block line of sight.
        gameObject.SetActive(false);
        canvas = GetComponentInParent<Canvas>();
        enemyLayer = LayerMask.NameToLayer("Enemy");
        layerMask = LayerMask.GetMask("Enemy", "Stage");
    }

    /// <summary>
    /// 起動時処理
    /// </summary>
    void Start()
    {
        var enemyManagers = FindObjectsOfType<ShootingEngine.TimeManager>();
        foreach (var i in enemyManagers)
        {
            enemyManager.Append(i.transform);
        }
        // Both arrays are sized once, to the enemy count at Start. Their indices are the
        // EnemyManager indices.
        lockStartTime = new float[enemyManager.childCount];
        lockCollider = new Transform[enemyManager.childCount];
    }

    /// <summary>
    /// 毎フレーム処理
    /// </summary>
    void Update()
    {
        UpdateLockOn();
    }

    private void UpdateLockOn()
    {
        if (!rectTarget.gameObject.activeSelf)
        {
            return;
        }

        // The frame's area in local coordinates, with localPosition treated as its centre. For
        // example, a position of (0, 300) and a size of (200, 100) give x from -100 to 100 and y
        // from 250 to 350.
        Rect rect = new Rect(rectTarget.localPosition.x - rectTarget.rect.size.x / 2, rectTarget.localPosition.y - rectTarget.rect.size.y / 2, rectTarget.rect.size.x, rectTarget.rect.size.y);

        // Real time since startup is used, so lock timing ignores Time.timeScale.
        float time = Time.realtimeSinceStartup;

        // カメラの座標を入手
        Vector3 cameraPos = Camera.main.transform.position;

        for (int i = 0; i < enemyManager.childCount; i++)
        {
            // 敵が画面内に入っているか
            bool hit = false;
            Transform child = enemyManager.GetChild(i);
            // An inactive enemy, or one off the enemy layer, leaves hit false and gets reset
            // below.
            if (child.gameObject.activeSelf && child.gameObject.layer == enemyLayer)
            {
                Collider[] colliders = child.GetComponentsInChildren<Collider>();
                foreach (Collider childCollider in colliders)
                {
                    // 敵の中心座標をUIのローカル座標に変換
                    Vector3 point = childCollider.bounds.center;
                    Vector2 localPos = UiUtil.WorldToLocalPosition(GetComponent<RectTransform>(), canvas, point);
                    // Only colliders whose bounds centre lies inside the frame are tested for line
                    // of sight.
                    if (rect.Contains(localPos))
                    {
                        // カメラとの間に邪魔者がいるか
                        RaycastHit hitInfo;
                        // The ray runs from the camera to the collider centre. The first thing hit
                        // must belong to this enemy for the lock to count.
                        if (Physics.Raycast(cameraPos, (point - cameraPos).normalized, out hitInfo, (point - cameraPos).magnitude, layerMask))
                        {
                            // ロックオン可能
                            Transform transform = hitInfo.transform.parent;
                            // Climbs from the hit's parent toward the root. transform ends
                            // non-null only when this enemy is an ancestor; a stage hit or a
                            // different enemy ends at null.
                            while (transform != null)
                            {
                                if (transform == child)
                                {
                                    break;
                                }
                                transform = transform.parent;
                            }
                            if (transform != null)
                            {
                                // 敵が画面内に入った
                                if (lockStartTime[i] == 0)
                                {
                                    lockStartTime[i] = time;
                                }
                                else
                                {
                                    // ロックオン
                                    if (lockCount < lockEnemyIndex.Length && time - lockStartTime[i] > lockTime && !IsLocked(i))
                                    {
                                        Lock(i);
                                    }
                                }

                                // 敵のターゲットマークを更新
                                int index = IndexOf(i);
                                if (index != -1)
                                {
                                    UpdateLockTarget(index, localPos);
                                    lockCollider[i] = childCollider.transform;
                                }

                                hit = true;
                            }
                        }
                    }
                }
            }
            // No collider of this enemy passed all checks this frame.
            if (!hit)
            {
                // 敵が画面外に出た
                ResetLockTime(i);
            }
        }

        // Active icons spin at 72 degrees per second. For example, a 1/60 s frame turns them 1.2
        // degrees.
        for (int i = 0; i < lockEnemyIndex.Length; i++)
        {
            Transform icon = base.transform.GetChild(i + 1);
            if (icon.gameObject.activeSelf)
            {
                // ターゲットマークを回転
                icon.transform.Rotate(0, 0, targetRotationSpeed * Time.deltaTime);
            }
        }
    }

    private bool IsLocked(int enemyIndex)
    {
        // Empty slots hold -1, which never equals an enemy index, because enemy indices start at
        // 0.
        return lockEnemyIndex.Any(i => i == enemyIndex);
    }

    /// <summary>
    /// Returns the slot holding this enemy, or -1 if none does.
    /// </summary>
    private int IndexOf(int enemyIndex)
    {
        for (int i = 0; i < lockEnemyIndex.Length; i++)
        {
            if (lockEnemyIndex[i] == enemyIndex)
            {
                return i;
            }
        }
        return -1;
    }

    private void UpdateLockTarget(int targetIndex, Vector2 pos)
    {
        Transform icon = base.transform.GetChild(targetIndex + 1);
        icon.gameObject.SetActive(true);
        icon.GetComponent<RectTransform>().localPosition = pos;
    }

    /// <summary>
    /// 敵が画面外に出たときの処理
    /// </summary>
    private void ResetLockTime(int enemyIndex)
    {
        // Clearing the start time means the enemy must stay in the frame for another 0.1 s before
        // it can be locked again.
        lockStartTime[enemyIndex] = 0;
        lockCollider[enemyIndex] = null;

        int index = IndexOf(enemyIndex);
        if (index != -1)
        {
            lockEnemyIndex[index] = -1;
            lockCount--;

            Transform icon = base.transform.GetChild(index + 1);
            icon.gameObject.SetActive(false);

            // 最大数未満に減ったら画面内にずっといた敵を自動ロック
            if (lockCount == lockEnemyIndex.Length - 1)
            {
                float time = Time.realtimeSinceStartup;
                int max = -1;
                float maxTime = 0f;
                for (int i = 0; i < lockStartTime.Length; i++)
                {
                    if (lockStartTime[i] != 0)
                    {
                        float diff = time - lockStartTime[i];
                        // This picks the enemy seen longest beyond lockTime. Already-locked
                        // enemies also take part; Lock ignores them, and then the slot stays
                        // empty.
                        if (diff > lockTime && maxTime < diff)
                        {
                            max = i;
                            maxTime = diff;
                        }
                    }
                }
                if (max != -1)
                {
                    Lock(max);
                }
            }
        }
    }

    void Lock(int enemyIndex)
    {
        // An enemy never takes two slots. It fills the first empty slot, and when none is free,
        // nothing changes and lockCount stays the same.
        if (IsLocked(enemyIndex))
        {
            return;
        }
        for (int i = 0; i < lockEnemyIndex.Length; i++)
        {
            if (lockEnemyIndex[i] == -1)
            {
                lockEnemyIndex[i] = enemyIndex;
                lockCount++;
                return;
            }
        }
    }

    /// <summary>
    /// 敵のリスト
    /// </summary>
    private class EnemyManager
    {
        /// <summary>
        /// A flat list of enemies in the order they were appended. An enemy's position in this list
        /// is the enemy index used by lockStartTime, lockCollider and lockEnemyIndex.
        /// </summary>
        private List<Transform> children = new List<Transform>();

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void Append(Transform parent)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                Transform child = parent.GetChild(i);
                // Only direct children on CollisionUtil.EnemyLayer are taken; deeper descendants
                // are not searched.
                if (child.gameObject.layer == CollisionUtil.EnemyLayer)
                {
                    children.Add(child);
                }
            }
        }
    }

    void LateUpdate()
    {
        // Each frame, the size moves halfway to its target. While homing is held, the width eases
        // first and the height stays at 4 until the width is within 12 of its target. For example,
        // starting 478 short, the gap goes 239, 119.5 and so on, dropping below 12 after six
        // frames. When released, the height shrinks toward 2 first, then the width, and the size
        // becomes zero once the width is within 1 of 2.
        var pressHoming = player.IsPressHomingButton();
        var playerPos = UiUtil.WorldToLocalPosition(GetComponent<RectTransform>(), canvas, player.transform.position);
        var rectX = RectSize * 16f / 9f;
        var origSize = new Vector2(pressHoming ? rectX : 2f, pressHoming ? RectSize : 2f);
        var size = rectTarget.sizeDelta;
        if (pressHoming) {
            size.x = (origSize.x + size.x) / 2f;
            if (Mathf.Abs(size.x - origSize.x) < 12f) {
                size.y = (origSize.y + size.y) / 2f;
            } else {
                size.y = 4f;
            }
        } else {
            size.y = Mathf.Max(2f, (origSize.y + size.y) / 2f);
            if (Mathf.Abs(size.y - origSize.y) < 2f) {
                size.x = (origSize.x + size.x) / 2f;
            }
            if (Mathf.Abs(size.x - origSize.x) < 1f) {
                size = Vector2.zero;
            }
        }
        // topY caps the gap so the frame fits under 850. For example, with rectPosY 300 and
        // RectSize 270, topY is min(300, 415) = 300, so the centre sits 435 above the player.
        float topY = Mathf.Min(rectPosY, 850 - rectPosY - RectSize / 2);
        rectTarget.sizeDelta = size;
        rectTarget.localPosition = playerPos + Vector2.up * (topY + RectSize / 2);
    }
}
