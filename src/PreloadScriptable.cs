/*
 * Asset holding preloaded materials and animation clips in lists, with string-keyed dictionaries
 * beside them; Unity serializes the lists but not the dictionaries.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu]
public class PreloadScriptable : ScriptableObject
{
    public List<Material> materials = new List<Material>();
    public Dictionary<string, Material> dic = new Dictionary<string, Material>();

    public List<AnimationClip> animClips = new List<AnimationClip>();
    public Dictionary<string, AnimationClip> dic_clips = new Dictionary<string, AnimationClip>();
}
