/*
 * Shows the combo count and the combo multiplier using digit images. UpdateCombo runs on each
 * unpaused frame and on every combo-change event. It clamps the count from GameStatus to 9999,
 * writes it to every combo display, and in quests other than id 1003 forwards it to
 * QuestGameStatus. Level changes come through OnComboLevelChanged, which is ignored while
 * ShootingUI is hidden, or through OnShowUI; both end in UpdateComboLevel. That method picks the
 * visible level display, restarts animations, and colours the multiplier by level.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// コンボ表示UI
/// </summary>
public class ShootingUICombo : MonoBehaviour, IComboChangedEvent, IShowUIEvent
{
    /// <summary>
    /// ゲームステータス
    /// </summary>
    [SerializeField]
    private GameStatus status;

    /// <summary>
    /// コンボ
    /// </summary>
    [SerializeField]
    private ImageNum[] combo;
    /// <summary>
    /// コンボ倍率
    /// </summary>
    [SerializeField]
    private ImageNum[] comboMultiply;

    /// <summary>
    /// コンボレベル別色
    /// </summary>
    [SerializeField]
    private Color[] multiplyColors;

    /// <summary>
    /// 倍率記号
    /// </summary>
    [SerializeField]
    private Image multiplyMark;
    /// <summary>
    /// 起動時処理
    /// </summary>
    private void Start()
    {
		// The initial draw happens only when the UI is visible. Passing zeros hides the last combo
		// display and both multiplier displays.
		if (GetComponent<ShootingUI>().IsUIVisible) {
			UpdateCombo();
			OnComboLevelChanged(0, 0, 0);
		}
    }

    /// <summary>
    /// 毎フレーム処理
    /// </summary>
    private void Update()
    {
        // While the game is paused, the shown count stays frozen.
        if (status.IsPausing)
        {
            return;
        }
        UpdateCombo();
    }

    /// <summary>
    /// The argument is ignored; the count is always read from status.
    /// </summary>
    public void OnComboChanged(int combo)
    {
        UpdateCombo();
    }
    public void OnShowUI(bool show)
    {
        if (show) {
            // Showing the UI resets the display to level zero and no combo. Hiding it changes
            // nothing here.
            UpdateComboLevel(0, 0, 0);
        }
    }

    /// <summary>
    /// コンボレベルが変化した時の処理
    /// </summary>
    /// <param name="combo">コンボ数</param>
    /// <param name="level">コンボレベル</param>
    /// <param name="comboMultiply">コンボ倍率</param>
    public void OnComboLevelChanged(int combo, int level, int comboMultiply)
    {
		if (!GetComponent<ShootingUI>().IsUIVisible) {
			return;
		}

        UpdateComboLevel(combo, level, comboMultiply);
    }

    void UpdateComboLevel(int combo, int level, int comboMultiply) {
        // The last element is left out of this loop. combo[0] to combo[Length - 2] are per-level
        // displays, and only the one matching level is active. For example, with four elements and
        // level 2, combo[2] is shown and combo[0] and combo[1] are hidden.
        for (int i = 0; i < this.combo.Length - 1; i++)
        {
            this.combo[i].gameObject.SetActive(level == i);
        }
        if (level == 0)
        {
            this.combo[this.combo.Length - 1].gameObject.SetActive(false);
            this.comboMultiply[1].gameObject.SetActive(false);
        }
        else {
            this.combo[this.combo.Length - 1].gameObject.SetActive(true);
            // Rewind followed by Play restarts the animation from its start on every level change,
            // even if it is still playing.
            Animation animation = this.combo[this.combo.Length - 1].GetComponent<Animation>();
            animation.Rewind();
            animation.Play();

            this.comboMultiply[1].gameObject.SetActive(true);
            animation = this.comboMultiply[1].GetComponent<Animation>();
            animation.Rewind();
            animation.Play();
        }

        // This check runs after the level branch, so a zero combo also hides comboMultiply[1],
        // even when the level branch has just activated it.
        if (combo == 0)
        {
            this.comboMultiply[0].gameObject.SetActive(false);
            this.comboMultiply[1].gameObject.SetActive(false);
        }
        else {
            this.comboMultiply[0].gameObject.SetActive(true);
            this.comboMultiply[0].Value = comboMultiply;
            this.comboMultiply[1].Value = comboMultiply;
            for (int i = 0; i < this.comboMultiply[0].transform.childCount; i++)
            {
                // level indexes multiplyColors, so the array needs an entry for every level that
                // can arrive.
                this.comboMultiply[0].transform.GetChild(i).GetComponent<Image>().color = multiplyColors[level];
            }
            multiplyMark.color = multiplyColors[level];
        }
    }

    void UpdateCombo() {
        foreach (var i in combo)
        {
            // Capping at 9999 keeps the value to at most four digits.
            i.Value = Mathf.Min(9999, status.Combo);
        }

        // Quest state is read from static fields on QuestSelectMenuViewModel. The quest with id
        // 1003 is excluded from task reporting.
        if (QuestSelectMenuViewModel.questFlag && QuestSelectMenuViewModel.questData.Id != 1003)
        {
            UiUtil.FindComponent<QuestGameStatus>("MissionCommon:QuestGameStatus").SendGameStateTaskMessage(ComboQuestTaskMessages.AddCount, Mathf.Min(9999, status.Combo));
        }
    }
}
