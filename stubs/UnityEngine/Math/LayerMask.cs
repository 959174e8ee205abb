// Stand-in for the Unity engine (headless): LayerMask with the project's fixed layer table.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        [SerializeField] int m_Mask;

        static readonly string[] names = BuildNames();

        static string[] BuildNames()
        {
            var n = new string[32];
            n[0] = "Default"; n[1] = "TransparentFX"; n[2] = "Ignore Raycast"; n[4] = "Water"; n[5] = "UI";
            string[] user = { "Player", "PlayerPart", "PlayerCollision", "Enemy", "EnemyPart", "Part", "Shield", "Stage", "Item", "Blind" };
            for (int i = 0; i < user.Length; i++) n[8 + i] = user[i];
            return n;
        }

        /// <summary>Layer index of a name, or -1 if no layer has that name.</summary>
        public static int NameToLayer(string layerName)
        {
            if (layerName == null) return -1;
            for (int i = 0; i < names.Length; i++) if (names[i] == layerName) return i;
            return -1;
        }

        /// <summary>Mask with a bit for each named layer (unknown names add nothing).</summary>
        public static int GetMask(params string[] layerNames)
        {
            if (layerNames == null) throw new ArgumentNullException(nameof(layerNames));
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer != -1) mask |= 1 << layer;
            }
            return mask;
        }
    }
}
