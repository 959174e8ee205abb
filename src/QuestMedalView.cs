/*
 * Shows or hides one medal image of the kind set in the inspector, for the quest selected in the
 * view model. The first time a medal is found earned, it plays a pop-in DOTween animation. A flag
 * in SaveData then records that the animation has played, so later it only shows the image.
 * UpdateView handles the steady state. MedalAnimasion builds on a sequence owned by
 * QuestSelectMedalsViewModel, which gathers every medal's tween and then plays them.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class QuestMedalView : ViewImageBase<QuestSelectMenuViewModel> {

    /// <summary>
    /// Picks which quest flag and which SaveData animation flag this view checks; a value outside
    /// Normal, Weapon and Armor matches no case, and the image is left unchanged.
    /// </summary>
    [SerializeField]
    private MedalType type;

    public bool isAnimation;

    protected override bool IsView {
        get { return isView; }
        set { isView = value; }
    }

    /// <summary>
    /// When the medal is not earned the image is hidden; when it is earned and already animated it
    /// is shown; when it is earned but not yet animated the image is left as it is, so
    /// MedalAnimasion can reveal it.
    /// </summary>
    protected override void UpdateView(object data) {
        switch (type) {
        case MedalType.Normal:
            if (ViewModelObject.ViewReference.questInfoList[ViewModelObject.ViewReference.SelectedQuestIndex].IsClear) {
                if (Singleton<SaveData>.Instance.IsNormalMedalAnimation(ViewModelObject.ViewReference.questInfoList[ViewModelObject.ViewReference.SelectedQuestIndex].Id)) {
                    ImageObject.enabled = true;
                }
            } else {
                ImageObject.enabled = false;
            }
            break;
        case MedalType.Weapon:
            if (ViewModelObject.ViewReference.questInfoList[ViewModelObject.ViewReference.SelectedQuestIndex].IsWeaponMedal) {
                if (Singleton<SaveData>.Instance.IsWeaponMedalAnimation(ViewModelObject.ViewReference.questInfoList[ViewModelObject.ViewReference.SelectedQuestIndex].Id)) {
                    ImageObject.enabled = true;
                }
            } else {
                ImageObject.enabled = false;
            }
            break;
        case MedalType.Armor:
            if (ViewModelObject.ViewReference.questInfoList[ViewModelObject.ViewReference.SelectedQuestIndex].IsArmorMedal) {
                if (Singleton<SaveData>.Instance.IsArmorMedalAnimation(ViewModelObject.ViewReference.questInfoList[ViewModelObject.ViewReference.SelectedQuestIndex].Id)) {
                    ImageObject.enabled = true;
                }
            } else {
                ImageObject.enabled = false;
            }
            break;
        }
    }

    /// <summary>
    /// Adds this medal's pop-in to the shared sequence only when the medal is earned and its
    /// animation has not yet been recorded; an earned medal that was already animated is shown at
    /// once instead.
    /// </summary>
    public void MedalAnimasion(Sequence mainSequence) {
        // Hidden first so a medal that is not earned stays hidden, and one that will animate
        // appears only when its tween's OnStart runs.
        ImageObject.enabled = false;
        switch (type) {
        case MedalType.Normal:
            if (ViewModelObject.ViewReference.questInfoList[ViewModelObject.ViewReference.SelectedQuestIndex].IsClear) {
                if (!Singleton<SaveData>.Instance.IsNormalMedalAnimation(ViewModelObject.ViewReference.questInfoList[ViewModelObject.ViewReference.SelectedQuestIndex].Id)) {
                    // Appended rather than joined, so with several new medals each pop-in plays
                    // after the one before.
                    mainSequence.Append(GetMedalSequence());
                    // The flag is set and saved here, before the sequence plays, so the pop-in
                    // will not repeat even if the sequence is killed early.
                    Singleton<SaveData>.Instance.SetNormalMedalAnimation(ViewModelObject.ViewReference.questInfoList[ViewModelObject.ViewReference.SelectedQuestIndex].Id, true);
                    Singleton<SaveData>.Instance.SaveUser();
                } else {
                    ImageObject.enabled = true;
                }
            }
            break;
        case MedalType.Weapon:
            if (ViewModelObject.ViewReference.questInfoList[ViewModelObject.ViewReference.SelectedQuestIndex].IsWeaponMedal) {
                if (!Singleton<SaveData>.Instance.IsWeaponMedalAnimation(ViewModelObject.ViewReference.questInfoList[ViewModelObject.ViewReference.SelectedQuestIndex].Id)) {
                    mainSequence.Append(GetMedalSequence());
                    Singleton<SaveData>.Instance.SetWeaponMedalAnimation(ViewModelObject.ViewReference.questInfoList[ViewModelObject.ViewReference.SelectedQuestIndex].Id, true);
                    Singleton<SaveData>.Instance.SaveUser();
                } else {
                    ImageObject.enabled = true;
                }
            }
            break;
        case MedalType.Armor:
            if (ViewModelObject.ViewReference.questInfoList[ViewModelObject.ViewReference.SelectedQuestIndex].IsArmorMedal) {
                if (!Singleton<SaveData>.Instance.IsArmorMedalAnimation(ViewModelObject.ViewReference.questInfoList[ViewModelObject.ViewReference.SelectedQuestIndex].Id)) {
                    mainSequence.Append(GetMedalSequence());
                    Singleton<SaveData>.Instance.SetArmorMedalAnimation(ViewModelObject.ViewReference.questInfoList[ViewModelObject.ViewReference.SelectedQuestIndex].Id, true);
                    Singleton<SaveData>.Instance.SaveUser();
                } else {
                    ImageObject.enabled = true;
                }
            }
            break;
        }
    }

    /// <summary>
    /// Scales the image to 3x and enables it when the sequence starts, then shrinks it to 1x over
    /// 0.5 seconds with a bouncing ease; OnKill puts the scale back to 1 so a sequence killed
    /// midway leaves no enlarged medal.
    /// </summary>
    private Sequence GetMedalSequence() {
        return DOTween.Sequence().
            OnStart(() => {
                this.ImageObject.transform.localScale = Vector3.one * 3.0f;
                this.ImageObject.enabled = true;
            }).
            Append(this.ImageObject.transform.DOScale(1.0f, 0.5f).SetEase(Ease.OutBounce)).
            OnKill(() => {
                this.ImageObject.transform.localScale = Vector3.one;
            });
    }
}
