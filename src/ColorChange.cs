/*
 * Recolours the materials of this object's child skinned meshes. When useCommonDataColor is set,
 * the two shared colours from the CommonData singleton go into fixed material slots of one or two
 * renderers and the per-object settings are ignored. Otherwise the serialized color array is
 * written to material slots chosen by npcType. Start applies the colours once, and UpdateColor is
 * public, so other code can reapply them later.
 */
using UnityEngine;

/// <summary>
/// カラー変化
/// </summary>
public class ColorChange : MonoBehaviour
{
    /// <summary>
    /// NPCタイプ
    /// </summary>
	public enum NPCType : int
    {
        /// <summary>
        /// ノーマル
        /// </summary>
        None = 0,
        /// <summary>
        /// 市民
        /// </summary>
        Citizen,
        /// <summary>
        /// WD職員
        /// </summary>
        WD,
        /// <summary>
        /// レンジャー
        /// </summary>
        Ranger
    }

    /// <summary>
    /// NPCタイプ
    /// </summary>
    public NPCType npcType;

    /// <summary>
    /// カラーインデックス
    /// </summary>
    public Color32[] color;

    /// <summary>
    /// 共通色を使用するか
    /// </summary>
    public bool useCommonDataColor;

    /// <summary>
    /// 実行済みか
    /// </summary>
    bool onesFlag = false;

	/// <summary>
	/// 起動時処理
	/// </summary>
	void Start()
	{
		// onesFlag is set before UpdateColor runs, so a later Start on this instance does not
		// repeat the call.
		if (onesFlag == false)
        {
            onesFlag = true;
		    UpdateColor();
        }
	}

    /// <summary>
    /// カラー更新
    /// </summary>
    public void UpdateColor()
    {
        if (useCommonDataColor)
        {
            SkinnedMeshRenderer[] renderers = GetComponentsInChildren<SkinnedMeshRenderer>();
            // With exactly one renderer, only its slots 1 and 2 are written. With any other count,
            // the first two renderers are written, and the second one uses slots 0 and 2. Each
            // renderer written needs at least three materials.
            if (renderers.Length == 1)
            {
                renderers[0].materials[1].color = SingletonMonoBehaviour<CommonData>.Instance.Color2;
                renderers[0].materials[2].color = SingletonMonoBehaviour<CommonData>.Instance.Color1;
            }
            else
            {
                renderers[0].materials[1].color = SingletonMonoBehaviour<CommonData>.Instance.Color2;
                renderers[0].materials[2].color = SingletonMonoBehaviour<CommonData>.Instance.Color1;
                renderers[1].materials[0].color = SingletonMonoBehaviour<CommonData>.Instance.Color2;
                renderers[1].materials[2].color = SingletonMonoBehaviour<CommonData>.Instance.Color1;
            }
            // Returning here means npcType and the color array have no effect whenever the common
            // colours are used.
            return;
        }
        // None matches no case, so the materials keep their current colours.
        switch (npcType)
        {
            case NPCType.Citizen:
                // Every entry writes the same main material, so only the last colour in the array
                // stays visible.
                for (int i = 0; i < color.Length; i++)
                {
                    GetComponentInChildren<SkinnedMeshRenderer>().material.color = color[i];
                }
                break;
            case NPCType.WD:
                // color[i] goes to slot i + 1, which leaves slot 0 untouched. For example, three
                // colours fill slots 1, 2 and 3, so the renderer needs color.Length + 1 materials.
                for (int i = 0; i < color.Length; i++)
                {
                    GetComponentInChildren<SkinnedMeshRenderer>().materials[i + 1].color = color[i];
                }
                break;
            case NPCType.Ranger:
                // This gives the same mapping as the WD case with the index shifted: slot i gets
                // color[i - 1], starting at slot 1.
                for(int i = 1; i <= color.Length; i++)
                {
                    GetComponentInChildren<SkinnedMeshRenderer>().materials[i].color = color[i - 1];
                }
                break;
        }
    }
}
