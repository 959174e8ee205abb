/*
 * Restores a fixed layout of tank parts from JSON text embedded in the class. Each entry gives a
 * scene path, a show flag, a world position and Euler angles. Period3 parses the text, finds each
 * transform, freezes its physics, and places it. ToFloat turns the boxed numbers from the parser
 * into Unity floats. The only runtime input is the scene itself: every listed object must already
 * exist and carry a Rigidbody when Period3 runs.
 */
using UnityEngine;
using MiniJSON;
using System.Collections.Generic;

public class Mission4Controller : MonoBehaviour
{
    /// <summary>
    /// Each array element is an object with a "path" string, an "enable" string, and "position",
    /// "rotation" and "scale" objects holding x, y and z numbers. The list has forty entries with
    /// unique paths, twenty TankFoundation parts and twenty TankHead parts, and every entry has
    /// enable set to "TRUE". Integer-looking values such as the scale 1 and decimals such as 339.31
    /// or 1.321177E-05 come out of the parser as different boxed types, which is why every read
    /// goes through ToFloat. Hand edits must keep the keys spelled exactly, because Period3 indexes
    /// them without checks.
    /// </summary>
    private static readonly string placeInfoJson =
        @"[
    {
        ""path"": ""MissionNPC:TankParts/TankFoundation/TankFoundation (4)/TankFoundation"",
        ""enable"": ""TRUE"",
        ""position"" : { ""x"" : 339.31, ""y"" : 0.7426204, ""z"" : -604.7812 },
        ""rotation"" : { ""x"" : 1.321177E-05, ""y"" : 44.40727, ""z"" : 5.825752E-05 },
        ""scale"" : { ""x"" : 1, ""y"" : 1, ""z"" : 1 }
    },
    {
        ""path"": ""MissionNPC:TankParts/TankFoundation/TankFoundation (8)/TankFoundation"",
        ""enable"": ""TRUE"",
        ""position"" : { ""x"" : 320.4869, ""y"" : -923.3584, ""z"" : -699.5614 },
        ""rotation"" : { ""x"" : 3.791777, ""y"" : 28.16338, ""z"" : 73.96223 },
        ""scale"" : { ""x"" : 1, ""y"" : 1, ""z"" : 1 }
    },
    {
        ""path"": ""MissionNPC:TankParts/PartHead/PartHead (14)/TankHead"",
        ""enable"": ""TRUE"",
        ""position"" : { ""x"" : 311.6514, ""y"" : 4.876317, ""z"" : -679.1014 },
        ""rotation"" : { ""x"" : 64.2276, ""y"" : 258.6024, ""z"" : 187.4661 },
        ""scale"" : { ""x"" : 1, ""y"" : 1, ""z"" : 1 }
    },
    {
        ""path"": ""MissionNPC:TankParts/PartHead/PartHead (17)/TankHead"",
        ""enable"": ""TRUE"",
        ""position"" : { ""x"" : 298.519, ""y"" : -0.03677052, ""z"" : -594.9553 },
        ""rotation"" : { ""x"" : 340.8469, ""y"" : 310.2122, ""z"" : 359.938 },
        ""scale"" : { ""x"" : 1, ""y"" : 1, ""z"" : 1 }
    },
    {
        ""path"": ""MissionNPC:TankParts/PartHead/PartHead (11)/TankHead"",
        ""enable"": ""TRUE"",
        ""position"" : { ""x"" : 281.5316, ""y"" : 1.488144, ""z"" : -574.5051 },
        ""rotation"" : { ""x"" : -4.130141E-06, ""y"" : 97.09642, ""z"" : 180.0001 },
        ""scale"" : { ""x"" : 1, ""y"" : 1, ""z"" : 1 }
    },
    {
        ""path"": ""MissionNPC:TankParts/PartHead/PartHead (10)/TankHead"",
        ""enable"": ""TRUE"",
        ""position"" : { ""x"" : 348.2849, ""y"" : 1.488152, ""z"" : -585.8958 },
        ""rotation"" : { ""x"" : -1.537988E-05, ""y"" : 183.0875, ""z"" : 179.9999 },
        ""scale"" : { ""x"" : 1, ""y"" : 1, ""z"" : 1 }
    },
    {
        ""path"": ""MissionNPC:TankParts/PartHead/PartHead (2)/TankHead"",
        ""enable"": ""TRUE"",
        ""position"" : { ""x"" : 290.3439, ""y"" : 1.488143, ""z"" : -695.943 },
        ""rotation"" : { ""x"" : 1.366435E-05, ""y"" : 208.6858, ""z"" : 180 },
        ""scale"" : { ""x"" : 1, ""y"" : 1, ""z"" : 1 }
    },
    {
        ""path"": ""MissionNPC:TankParts/TankFoundation/TankFoundation (7)/TankFoundation"",
        ""enable"": ""TRUE"",
        ""position"" : { ""x"" : 328.8424, ""y"" : 0.3979234, ""z"" : -536.5505 },
        ""rotation"" : { ""x"" : 2.923898E-05, ""y"" : 356.0553, ""z"" : 179.9999 },
        ""scale"" : { ""x"" : 1, ""y"" : 1, ""z"" : 1 }
    },
    {
        ""path"": ""MissionNPC:TankParts/TankFoundation/TankFoundation (19)/TankFoundation"",
        ""enable"": ""TRUE"",
        ""position"" : { ""x"" : 286.0965, ""y"" : 0.7426571, ""z"" : -600.4237 },
        ""rotation"" : { ""x"" : 0.000497923, ""y"" : 52.86308, ""z"" : 0.000113099 },
        ""scale"" : { ""x"" : 1, ""y"" : 1, ""z"" : 1 }
    },
    {
        ""path"": ""MissionNPC:TankParts/PartHead/PartHead (18)/TankHead"",
        ""enable"": ""TRUE"",
        ""position"" : { ""x"" : 286.9989, ""y"" : 0.79676, ""z"" : -598.6506 },
        ""rotation"" : { ""x"" : 0.01020451, ""y"" : 98.01315, ""z"" : 0.003374759 },
        ""scale"" : { ""x"" : 1, ""y"" : 1, ""z"" : 1 }
    },
    {
        ""path"": ""MissionNPC:TankParts/TankFoundation/TankFoundation (5)/TankFoundation"",
        ""enable"": ""TRUE"",
        ""position"" : { ""x"" : 269.0672, ""y"" : 0.7426203, ""z"" : -613.4282 },
        ""rotation"" : { ""x"" : -3.672541E-05, ""y"" : 53.15012, ""z"" : 2.558801E-05 },
        ""scale"" : { ""x"" : 1, ""y"" : 1, ""z"" : 1 }
    },
    {
        ""path"": ""MissionNPC:TankParts/TankFoundation/TankFoundation (10)/TankFoundation"",
        ""enable"": ""TRUE"",
        ""position"" : { ""x"" : 295.8154, ""y"" : 1.954101, ""z"" : -644.0689 },
        ""rotation"" : { ""x"" : 13.70519, ""y"" : 97.85824, ""z"" : 353.6699 },
        ""scale"" : { ""x"" : 1, ""y"" : 1, ""z"" : 1 }
    },
    {
        ""path"": ""MissionNPC:TankParts/PartHead/PartHead (12)/TankHead"",
        ""enable"": ""TRUE"",
        ""position"" : { ""x"" : 358.5609, ""y"" : 0.3647856, ""z"" : -668.0569 },
        ""rotation"" : { ""x"" : 4.547015, ""y"" : 330.985, ""z"" : 10.17216 },
        ""scale"" : { ""x"" : 1, ""y"" : 1, ""z"" : 1 }
    },
    {
        ""path"": ""MissionNPC:TankParts/TankFoundation/TankFoundation (1)/TankFoundation"",
        ""enable"": ""TRUE"",
        ""position"" : { ""x"" : 339.9676, ""y"" : 1.275567, ""z"" : -596.4758 },
        ""rotation"" : { ""x"" : 353.9292, ""y"" : 9.789254, ""z"" : 352.7566 },
        ""scale"" : { ""x"" : 1, ""y"" : 1, ""z"" : 1 }
    },
    {
        ""path"": ""MissionNPC:TankParts/PartHead/PartHead (8)/TankHead"",
        ""enable"": ""TRUE"",
        ""position"" : { ""x"" : 259.6693, ""y"" : -0.7342178, ""z"" : -601.6122 },
        ""rotation"" : { ""x"" : 2.080427E-05, ""y"" : 132.5542, ""z"" : -2.354058E-05 },
        ""scale"" : { ""x"" : 1, ""y"" : 1, ""z"" : 1 }
    },
    {
        ""path"": ""MissionNPC:TankParts/TankFoundation/TankFoundation (13)/TankFoundation"",
        ""enable"": ""TRUE"",
        ""position"" : { ""x"" : 342.4, ""y"" : 0.7569127, ""z"" : -658.4885 },
        ""rotation"" : { ""x"" : 0.02891043, ""y"" : 0.1970835, ""z"" : 0.341454 },
        ""scale"" : { ""x"" : 1, ""y"" : 1, ""z"" : 1 }
    },
    {
        ""path"": ""MissionNPC:TankParts/PartHead/PartHead (19)/TankHead"",
        ""enable"": ""TRUE"",
        ""position"" : { ""x"" : 281.6615, ""y"" : 1.500319, ""z"" : -630.7418 },
        ""rotation"" : { ""x"" : 0.08994234, ""y"" : 1.188517, ""z"" : 180.402 },
        ""scale"" : { ""x"" : 1, ""y"" : 1, ""z"" : 1 }
    },
    {
        ""path"": ""MissionNPC:TankParts/TankFoundation/TankFoundation (20)/TankFoundation"",
        ""enable"": ""TRUE"",
        ""position"" : { ""x"" : 281.3774, ""y"" : 0.7426138, ""z"" : -612.5358 },
        ""rotation"" : { ""x"" : -1.291744E-05, ""y"" : 159.2519, ""z"" : 5.582541E-05 },
        ""scale"" : { ""x"" : 1, ""y"" : 1, ""z"" : 1 }
    },
    {
        ""path"": ""MissionNPC:TankParts/TankFoundation/TankFoundation (2)/TankFoundation"",
        ""enable"": ""TRUE"",
        ""position"" : { ""x"" : 263.7955, ""y"" : 0.7426239, ""z"" : -639.0799 },
        ""rotation"" : { ""x"" : -4.561673E-05, ""y"" : 53.276, ""z"" : 6.066835E-05 },
        ""scale"" : { ""x"" : 1, ""y"" : 1, ""z"" : 1 }
    },
    {
        ""path"": ""MissionNPC:TankParts/PartHead/PartHead (3)/TankHead"",
        ""enable"": ""TRUE"",
        ""position"" : { ""x"" : 345.8767, ""y"" : -0.734213, ""z"" : -592.4084 },
        ""rotation"" : { ""x"" : 1.04887E-05, ""y"" : 95.8358, ""z"" : -1.780367E-05 },
        ""scale"" : { ""x"" : 1, ""y"" : 1, ""z"" : 1 }
    },
    {
        ""path"": ""MissionNPC:TankParts/PartHead/PartHead (5)/TankHead"",
        ""enable"": ""TRUE"",
        ""position"" : { ""x"" : 318.7177, ""y"" : 1.488111, ""z"" : -639.6528 },
        ""rotation"" : { ""x"" : -0.0004872474, ""y"" : 154.1086, ""z"" : 179.9957 },
        ""scale"" : { ""x"" : 1, ""y"" : 1, ""z"" : 1 }
    },
    {
        ""path"": ""MissionNPC:TankParts/TankFoundation/TankFoundation (3)/TankFoundation"",
        ""enable"": ""TRUE"",
        ""position"" : { ""x"" : 309.6482, ""y"" : 0.7426176, ""z"" : -643.73 },
        ""rotation"" : { ""x"" : -2.765221E-05, ""y"" : 136.6487, ""z"" : 0.0001083642 },
        ""scale"" : { ""x"" : 1, ""y"" : 1, ""z"" : 1 }
    },
    {
        ""path"": ""MissionNPC:TankParts/PartHead/PartHead (4)/TankHead"",
        ""enable"": ""TRUE"",
        ""position"" : { ""x"" : 278.1086, ""y"" : 1.488142, ""z"" : -604.7001 },
        ""rotation"" : { ""x"" : -3.932522E-05, ""y"" : 98.7486, ""z"" : 179.9998 },
        ""scale"" : { ""x"" : 1, ""y"" : 1, ""z"" : 1 }
    },
    {
        ""path"": ""MissionNPC:TankParts/TankFoundation/TankFoundation (11)/TankFoundation"",
        ""enable"": ""TRUE"",
        ""position"" : { ""x"" : 310.7387, ""y"" : 0.7426138, ""z"" : -567.5297 },
        ""rotation"" : { ""x"" : -6.172327E-05, ""y"" : 251.556, ""z"" : -6.465315E-05 },
        ""scale"" : { ""x"" : 1, ""y"" : 1, ""z"" : 1 }
    },
    {
        ""path"": ""MissionNPC:TankParts/TankFoundation/TankFoundation (9)/TankFoundation"",
        ""enable"": ""TRUE"",
        ""position"" : { ""x"" : 264.9292, ""y"" : 0.742615, ""z"" : -616.5188 },
        ""rotation"" : { ""x"" : -1.854617E-05, ""y"" : 137.2676, ""z"" : 4.912092E-05 },
        ""scale"" : { ""x"" : 1, ""y"" : 1, ""z"" : 1 }
    },
    {
        ""path"": ""MissionNPC:TankParts/TankFoundation/TankFoundation (17)/TankFoundation"",
        ""enable"": ""TRUE"",
        ""position"" : { ""x"" : 332.4996, ""y"" : 0.3979121, ""z"" : -596.9243 },
        ""rotation"" : { ""x"" : -5.375925E-05, ""y"" : 113.1136, ""z"" : 179.9999 },
        ""scale"" : { ""x"" : 1, ""y"" : 1, ""z"" : 1 }
    },
    {
        ""path"": ""MissionNPC:TankParts/PartHead/PartHead (16)/TankHead"",
        ""enable"": ""TRUE"",
        ""position"" : { ""x"" : 338.0047, ""y"" : -0.7342399, ""z"" : -591.0531 },
        ""rotation"" : { ""x"" : -0.0007279658, ""y"" : 229.8808, ""z"" : -0.004334871 },
        ""scale"" : { ""x"" : 1, ""y"" : 1, ""z"" : 1 }
    },
    {
        ""path"": ""MissionNPC:TankParts/TankFoundation/TankFoundation (16)/TankFoundation"",
        ""enable"": ""TRUE"",
        ""position"" : { ""x"" : 292.9522, ""y"" : 0.7426205, ""z"" : -642.3911 },
        ""rotation"" : { ""x"" : -0.0004008471, ""y"" : 32.95768, ""z"" : 0.006672696 },
        ""scale"" : { ""x"" : 1, ""y"" : 1, ""z"" : 1 }
    },
    {
        ""path"": ""MissionNPC:TankParts/PartHead/PartHead (15)/TankHead"",
        ""enable"": ""TRUE"",
        ""position"" : { ""x"" : 340.3409, ""y"" : 6.908448, ""z"" : -717.985 },
        ""rotation"" : { ""x"" : 8.809469, ""y"" : 106.4666, ""z"" : 206.1934 },
        ""scale"" : { ""x"" : 1, ""y"" : 1, ""z"" : 1 }
    },
    {
        ""path"": ""MissionNPC:TankParts/PartHead/PartHead (13)/TankHead"",
        ""enable"": ""TRUE"",
        ""position"" : { ""x"" : 357.4245, ""y"" : -0.4134463, ""z"" : -625.8234 },
        ""rotation"" : { ""x"" : 358.0404, ""y"" : 52.19071, ""z"" : 4.399247 },
        ""scale"" : { ""x"" : 1, ""y"" : 1, ""z"" : 1 }
    },
    {
        ""path"": ""MissionNPC:TankParts/PartHead/PartHead/TankHead"",
        ""enable"": ""TRUE"",
        ""position"" : { ""x"" : 320.2082, ""y"" : -0.7342197, ""z"" : -623.8289 },
        ""rotation"" : { ""x"" : 5.110044E-05, ""y"" : 278.8013, ""z"" : 7.961604E-05 },
        ""scale"" : { ""x"" : 1, ""y"" : 1, ""z"" : 1 }
    },
    {
        ""path"": ""MissionNPC:TankParts/PartHead/PartHead (9)/TankHead"",
        ""enable"": ""TRUE"",
        ""position"" : { ""x"" : 321.2087, ""y"" : 2.23241, ""z"" : -645.6273 },
        ""rotation"" : { ""x"" : 350.5234, ""y"" : 285.2625, ""z"" : 196.8975 },
        ""scale"" : { ""x"" : 1, ""y"" : 1, ""z"" : 1 }
    },
    {
        ""path"": ""MissionNPC:TankParts/TankFoundation/TankFoundation (12)/TankFoundation"",
        ""enable"": ""TRUE"",
        ""position"" : { ""x"" : 273.9649, ""y"" : 0.3979173, ""z"" : -553.7486 },
        ""rotation"" : { ""x"" : 4.990293E-06, ""y"" : 101.2854, ""z"" : 180 },
        ""scale"" : { ""x"" : 1, ""y"" : 1, ""z"" : 1 }
    },
    {
        ""path"": ""MissionNPC:TankParts/TankFoundation/TankFoundation (14)/TankFoundation"",
        ""enable"": ""TRUE"",
        ""position"" : { ""x"" : 345.8135, ""y"" : 0.7506552, ""z"" : -625.1999 },
        ""rotation"" : { ""x"" : 359.968, ""y"" : 21.5225, ""z"" : 0.1869244 },
        ""scale"" : { ""x"" : 1, ""y"" : 1, ""z"" : 1 }
    },
    {
        ""path"": ""MissionNPC:TankParts/PartHead/PartHead (7)/TankHead"",
        ""enable"": ""TRUE"",
        ""position"" : { ""x"" : 346.3571, ""y"" : 1.57757, ""z"" : -557.4382 },
        ""rotation"" : { ""x"" : -1.536793E-05, ""y"" : 107.5579, ""z"" : 269.9994 },
        ""scale"" : { ""x"" : 1, ""y"" : 1, ""z"" : 1 }
    },
    {
        ""path"": ""MissionNPC:TankParts/TankFoundation/TankFoundation (18)/TankFoundation"",
        ""enable"": ""TRUE"",
        ""position"" : { ""x"" : 294.1138, ""y"" : 0.7426564, ""z"" : -589.7629 },
        ""rotation"" : { ""x"" : -0.001538424, ""y"" : 128.1889, ""z"" : -0.001652581 },
        ""scale"" : { ""x"" : 1, ""y"" : 1, ""z"" : 1 }
    },
    {
        ""path"": ""MissionNPC:TankParts/PartHead/PartHead (6)/TankHead"",
        ""enable"": ""TRUE"",
        ""position"" : { ""x"" : 320.4783, ""y"" : -0.7342129, ""z"" : -542.0092 },
        ""rotation"" : { ""x"" : 2.032238E-05, ""y"" : 340.7153, ""z"" : 9.322087E-06 },
        ""scale"" : { ""x"" : 1, ""y"" : 1, ""z"" : 1 }
    },
    {
        ""path"": ""MissionNPC:TankParts/PartHead/PartHead (1)/TankHead"",
        ""enable"": ""TRUE"",
        ""position"" : { ""x"" : 245.1453, ""y"" : 1.490065, ""z"" : -615.8034 },
        ""rotation"" : { ""x"" : 359.9933, ""y"" : 180.707, ""z"" : 180.0565 },
        ""scale"" : { ""x"" : 1, ""y"" : 1, ""z"" : 1 }
    },
    {
        ""path"": ""MissionNPC:TankParts/TankFoundation/TankFoundation (6)/TankFoundation"",
        ""enable"": ""TRUE"",
        ""position"" : { ""x"" : 307.7467, ""y"" : 0.7426149, ""z"" : -634.8175 },
        ""rotation"" : { ""x"" : 2.94457E-05, ""y"" : 272.6957, ""z"" : 3.364573E-05 },
        ""scale"" : { ""x"" : 1, ""y"" : 1, ""z"" : 1 }
    },
    {
        ""path"": ""MissionNPC:TankParts/TankFoundation/TankFoundation (15)/TankFoundation"",
        ""enable"": ""TRUE"",
        ""position"" : { ""x"" : 274.5848, ""y"" : 0.3979217, ""z"" : -667.5103 },
        ""rotation"" : { ""x"" : -9.027543E-06, ""y"" : 80.37965, ""z"" : 180 },
        ""scale"" : { ""x"" : 1, ""y"" : 1, ""z"" : 1 }
    }
]
";

    /// <summary>
    /// Applies the entries in list order, so if two entries named the same path, the later one
    /// would set the final pose. The method is static and needs no controller instance, but it must
    /// run after the looked-up scene objects are loaded. If FindTransform returns null, the
    /// GetComponent call throws and the loop stops partway, leaving the earlier parts already
    /// moved.
    /// </summary>
    public static void Period3()
    {
        // The top level of the text is a JSON array, so the result is cast to a list of objects.
        // Text that is not an array would make the as-cast yield null and the foreach throw.
        List<object> dicList = Json.Deserialize(placeInfoJson) as List<object>;

        foreach (var dic in dicList)
        {
            // Each element is a JSON object, read as a string-keyed dictionary whose values are
            // still boxed, so every field read below needs a cast or a conversion.
            var itemData = dic as Dictionary<string, object>;

            // The path is passed unchanged, colon and slashes included, to the lookup. The
            // returned transform is the object that gets moved below.
            Transform target = UiUtil.FindTransform(itemData["path"] as string);
            Rigidbody rigid = target.GetComponent<Rigidbody>();
            // A kinematic Rigidbody is taken out of the physics simulation, so gravity and
            // collisions no longer move it and the pose set below stays where it is put. The
            // component must sit on the found object itself; otherwise rigid is null and this
            // assignment throws.
            rigid.isKinematic = true;
            // The flag shows or hides the parent of the found transform, not the transform itself,
            // so the parent and all its children switch together. The comparison is exact and
            // case-sensitive: "TRUE" activates, while "true", "FALSE" or any other text
            // deactivates. Placement below still runs for a hidden part, so the part is already
            // posed when its parent is shown later.
            target.parent.gameObject.SetActive(((string)itemData["enable"]) == "TRUE");

            // Each of these is a nested object keyed "x", "y" and "z"; a missing key throws
            // KeyNotFoundException from the dictionary indexer.
            Dictionary<string, object> pos = itemData["position"] as Dictionary<string, object>;
            Dictionary<string, object> rot = itemData["rotation"] as Dictionary<string, object>;
            Dictionary<string, object> sca = itemData["scale"] as Dictionary<string, object>;
            // Position is set in world space, so the part lands at the listed coordinates wherever
            // its parents sit. For the first entry, 339.31, 0.7426204 and -604.7812 become that
            // Vector3, with each value narrowed to float.
            target.position = new Vector3(ToFloat(pos["x"]), ToFloat(pos["y"]), ToFloat(pos["z"]));
            // Rotation is also set in world space, from Euler angles in degrees. Any range is
            // accepted, so 340.8469 on x acts like -19.1531, and values such as 1.321177E-05 are
            // effectively zero. The first entry therefore ends up turned about 44.4 degrees around
            // y only. An x or z near 180, as in several entries, turns the part upside down.
            target.rotation = Quaternion.Euler(ToFloat(rot["x"]), ToFloat(rot["y"]), ToFloat(rot["z"]));
        }
    }

    /// <summary>
    /// Converts one boxed JSON value to float by testing its runtime type in turn: int, long,
    /// double, float, then string. Anything else, including null, a bool or a nested object, gives
    /// 0 without an error, which puts the part at 0 on that axis.
    /// </summary>
    private static float ToFloat(object o)
    {
        if (o is int)
        {
            // The unboxed int widens implicitly to float. Values above 2^24 lose precision; for
            // example, 16777217 becomes 16777216.
            return (int)o;

        }
        if (o is long)
        {
            // MiniJSON boxes numbers written without a decimal point as long, as with the scale
            // values, so 1L here returns 1f.
            return (long)o;
        }
        if (o is double)
        {
            // A boxed double must be unboxed as double before narrowing, because casting the
            // object straight to float would throw InvalidCastException. Magnitudes beyond float
            // range narrow to infinity.
            return (float)(double)o;
        }
        if (o is float)
        {
            // A boxed float needs only the unbox.
            return (float)o;
        }
        if (o is string)
        {
            // float.Parse reads the text using the current culture and throws FormatException on
            // text that is not a number, so "339.31" gives 339.31 only where the decimal separator
            // is a dot.
            return float.Parse((string)o);
        }

        return 0.0f;
    }
}
