/*
 * On Start, switches the attached camera's depth texture mode from None to Depth; a mode already
 * chosen is left as it is.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class EnableCameraDepthInForward : MonoBehaviour
{
	void Start()
	{
		Set();
	}
	void Set()
	{
		// DepthTextureModeがNoneなら
		if (this.GetComponent<Camera>().depthTextureMode == DepthTextureMode.None)
		{
			// DepthTextureModeをDepthに設定（Forwardレンダリングでも深度を取得出来るようになる）
			this.GetComponent<Camera>().depthTextureMode = DepthTextureMode.Depth;
		}
	}
}
