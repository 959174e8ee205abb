/*
 * Shot emitter point deriving from RotationObject that stores an emit time, a preset ID and a stay
 * flag. Its whole length runs from EmitTime through a fixed shot lifetime of three seconds' worth
 * of frames.
 */
using System;
using UnityEngine;

namespace ShootingEngine
{
    [System.Serializable]
    public class ShotPointObject : RotationObject
    {
        [SerializeField]
        private int emitTime;
        [SerializeField]
        private int presetId;
        [SerializeField]
        private bool isStay = true;

        public override int WholeTimeLength {
            get {
                // For example, an emit time of 30 at 60 fps gives 30 + 180 = 210 frames.
                return EmitTime + ShotLifeLength;
            }
        }

        public override int EmitTime {
            get {
                return emitTime;
            }
            set {
                emitTime = value;
            }
        }

        public int PresetID {
            get {
                return presetId;
            }
            set {
                presetId = value;
            }
        }

        public int ShotLifeLength {
            get {
                // Fixed at three times Fps, so the lifetime follows the engine frame rate and not
                // any per-shot setting.
                return TimeManager.Fps * 3;
            }
        }

        public override bool IsStay {
            get {
                return isStay;
            }
            set {
                isStay = value;
            }
        }

    }

}
