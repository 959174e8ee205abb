/*
 * Fills the medal description labels for the selected quest and sizes the medal grid to fit. It
 * starts the medal pop-in animations when the menu sends the medal event. Each QuestMedalView
 * appends its own tween to one shared sequence, which plays after a one-second delay. If the
 * selected quest changes while that sequence is playing, the next update kills it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class QuestSelectMedalsViewModel : ViewBase<QuestSelectMenuViewModel> {

    [SerializeField]
    private RectTransform ChildRect;

    [SerializeField]
    private GridLayoutGroup group;

    [SerializeField]
    private GameObject[] MedalObjects;

    [SerializeField]
    private QuestMedalView[] medals;

    private Sequence medalsSequence;

    /// <summary>
    /// The quest index that was selected when the medal animation started, compared in UpdateView
    /// to detect a change of selection.
    /// </summary>
    private int index;

    protected override bool IsView {
        get { return isView; }
        set { isView = value; }
    }

    public override void OnNotify(MenuEvent eventType, object data) {
        base.OnNotify(eventType, data);

        switch (eventType) {
        // Records the index first so UpdateView can tell whether the animation still belongs to
        // the selected quest.
        case MenuEvent.OnEventQuestSelectMenuMedal:
            index = ViewModelObject.ViewReference.SelectedQuestIndex;
            medalsSequence = DOTween.Sequence();
            medalsSequence.Kill();
            MedalAnimasion();
            break;
        default:
            break;
        }
    }

    protected override void UpdateView(object data) {

        // Stops a running pop-in only when the selection has moved to another quest; the same
        // quest's animation keeps playing through updates.
        if (medalsSequence != null && medalsSequence.IsPlaying() && ViewModelObject.ViewReference.SelectedQuestIndex != index) {
            medalsSequence.Kill();
        }

        // Medal object i shows MedalDescriptionText[i], which has one entry per MedalType name.
        for (int i = 0; i < MedalObjects.Length; i++) {
            MedalObjects[i].GetComponentInChildren<QuestMedalDescriptionTextView>().text = ViewModelObject.ViewReference.questInfoList[ViewModelObject.ViewReference.SelectedQuestIndex].MedalDescriptionText[i];
        }
        SetSize();
    }

    public void MedalAnimasion() {
        medalsSequence = DOTween.Sequence();
        foreach (QuestMedalView medal in medals) {
            medal.MedalAnimasion(medalsSequence);
        }
        // The delay holds back the first pop-in by one second after the menu appears.
        medalsSequence.SetDelay(1.0f);
        medalsSequence.Play();
    }

    /// <summary>
    /// Uses the taller layout (child top 225, row spacing 58) when both WeaponMedal1 and
    /// WeaponMedal2 are set, and otherwise the shorter one (152.4, spacing 24); cell height is 32
    /// in both, and the grid's top offset is always -90.
    /// </summary>
    private void SetSize() {
        group.GetComponent<RectTransform>().offsetMax = new Vector2(group.GetComponent<RectTransform>().offsetMax.x, -90);
        if (ViewModelObject.ViewReference.questInfoList[ViewModelObject.ViewReference.SelectedQuestIndex].WeaponMedal1 != -1 &&
            ViewModelObject.ViewReference.questInfoList[ViewModelObject.ViewReference.SelectedQuestIndex].WeaponMedal2 != -1) {
            ChildRect.offsetMax = new Vector2(0, 225);
            group.spacing = new Vector2(group.spacing.x, 58.0f);
            group.cellSize = new Vector2(group.cellSize.x, 32.0f);
        } else {
            ChildRect.offsetMax = new Vector2(0, 152.4f);
            group.spacing = new Vector2(group.spacing.x, 24.0f);
            group.cellSize = new Vector2(group.cellSize.x, 32.0f);
        }
    }

}
