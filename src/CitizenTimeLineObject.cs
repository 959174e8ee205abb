/*
 * Timeline entry for a citizen that holds the start animation that CitizenObject turns into
 * animator flags; None sets no start flag.
 */
using UnityEngine;

public class CitizenTimeLineObject : ShootingEngine.TimeLineObject {
    public enum StartAnimTypes {
        None,
        Run,
        Frighten,
        Surroundings,
        Rescue,
    }

    [SerializeField]
    private StartAnimTypes startAnimType;

    public StartAnimTypes StartAnimType {
        get {
            return this.startAnimType;
        }
        set {
            this.startAnimType = value;
        }
    }
}
