/*
 * Debug overlay drawn with the immediate-mode GUI. It shows the enemy timeline time and the
 * period. Its buttons fail the mission by dealing damage equal to the armor, clear the mission and
 * end it three seconds later, deal 50 damage, or register a kill. Three toggles stall the main
 * thread in Update to simulate slow frames.
 */
using DG.Tweening;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public class DebugMain : MonoBehaviour {
    public GameStatus status;

    bool wait = false;
    bool wait2 = false;
    bool wait4 = false;

    private void Awake() {
    }

    void OnGUI() {
        var timeManager = UiUtil.FindComponent<ShootingEngine.TimeManager>("MissionCommon:EnemyTimeManager");

        GUILayout.Space(80);
        GUILayout.Label(string.Format("Time {0} {1}", timeManager.Time, status.GetPeriod(-1)));
        if (GUILayout.Button("Fail Mission")) {
            status.Damage(status.Armor);
        }
        if (GUILayout.Button("Mission Clear")) {
            status.ChageGameStatus(GameStates.MissonClear);
            DOVirtual.DelayedCall(3f, () => {
                status.SendGameStateTaskMessage(MissionClearStateTaskMessages.MissionEnd);
            });
        }
        if (GUILayout.Button("Damage")) {
            status.Damage(50);
        }
        if (GUILayout.Button("Kill Enemy")) {
            status.Kill(100, gameObject.name);
        }

        wait = GUILayout.Toggle(wait, "Wait1");
        wait2 = GUILayout.Toggle(wait2, "Wait2");
        wait4 = GUILayout.Toggle(wait4, "Wait4");
        GUILayout.Space(15);
    }

    private new void Update() {
        if (wait) {
            // The sleeps add up when several toggles are on; with all three on, each frame stalls
            // 16 + 32 + 64 = 112 ms.
            Thread.Sleep(16);
        }
        if (wait2) {
            Thread.Sleep(32);
        }
        if (wait4) {
            Thread.Sleep(64);
        }
    }
}
