/*
 * Runs early, including in the editor. It turns on the camera's InverseProjector only during
 * quests and copies the quest's minimum and maximum distances onto it, where -1 keeps the
 * component's own value. This happens on Start and again when the editor reports that all scenes
 * are loaded. If the camera or the component is missing, nothing changes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ShootingEngine {
    [RequireComponent(typeof(SceneSet))]
	[DefaultExecutionOrder(-100)]
	[ExecuteInEditMode]
	public class InverseProjectorController : MonoBehaviour, IAllScenesLoadOnEditorEvent {
		[SerializeField]
		private float distanceMin;
		[SerializeField]
		private float distanceMax;

		// Use this for initialization
		private void Start() {
			this.SetDistance();
		}

        private void SetDistance() {
            var obj = UiUtil.Find("MissionCommon:Camera");
            if (obj == null) {
                return;
            }
            var ip = obj.GetComponent<InverseProjector>();
            if (ip == null) {
                return;
            }

            if (QuestSelectMenuViewModel.questFlag) {
                ip.enabled = true;

                var param = QuestSelectMenuViewModel.questData;
                if (param.InverseMin != -1f) {
                    ip.DistanceMin = param.InverseMin;
                }
                if (param.InverseMax != -1f) {
                    ip.DistanceMax = param.InverseMax;
                }
            } else {
                ip.enabled = false;
            }
		}

        public void OnAllScenesLoadOnEditor() {
            SetDistance();
        }
    }
}
