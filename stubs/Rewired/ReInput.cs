// Stand-in for Rewired (headless): pad reading for player 0, taken from the engine stand-in's Input.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public static class ReInput
    {
        /// <summary>The pad reading needs no set-up here, so it is always ready.</summary>
        public static bool isReady => true;
        public static readonly PlayerHelper players = new PlayerHelper();

        public sealed class PlayerHelper
        {
            readonly Dictionary<int, Player> byId = new Dictionary<int, Player>();
            public Player GetPlayer(int playerId)
            {
                if (!byId.TryGetValue(playerId, out var p)) byId[playerId] = p = new Player(playerId);
                return p;
            }
        }
    }

    /// <summary>
    /// One pad. Buttons are named after their element (A, B, X, Y, LB, RB, Back, Pause, LS, RS, LB2, RB2,
    /// Up, Down, Left, Right) and read KeyCode.JoystickButton0..15 in that order; the axes
    /// "Horizontal" and "Vertical" read Input.GetAxis of the same name.
    /// </summary>
    public sealed class Player
    {
        static readonly string[] names = { "A", "B", "X", "Y", "LB", "RB", "Back", "Pause", "LS", "RS", "LB2", "RB2", "Up", "Down", "Left", "Right" };
        public readonly int id;
        internal Player(int id) { this.id = id; }

        public IEnumerable<string> ButtonNames => names;

        static bool Key(string element, out KeyCode code)
        {
            code = KeyCode.None;
            int i = Array.IndexOf(names, element);
            return i >= 0 && Enum.TryParse("JoystickButton" + i, out code);
        }

        public bool GetButton(string element) => Key(element, out var k) && Input.GetKey(k);
        public float GetAxis(string axis) => axis == "Horizontal" || axis == "Vertical" ? Input.GetAxis(axis) : 0f;
    }
}
