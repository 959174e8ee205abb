/*
 * Extension helpers for UI placement and for naming objects by path. World points go to screen
 * space through Camera.main and then into a RectTransform's local space, by way of the canvas
 * render mode. Find resolves either a "scene:root/child" path or a plain GameObject.Find path, and
 * GetPath writes the first form. The two round-trip for objects in loaded scenes whose names hold
 * no ':' or '/'.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Linq;
using UnityEngine.UI;

/// <summary>
/// 汎用拡張メソッド
/// </summary>
public static class UiUtil
{
	/// <summary>
	/// スクリーン座標からRectTransformのローカル座標へ変換
	/// </summary>
	/// <param name="rectTransform">RectTransformコンポーネント</param>
	/// <param name="canvas">Canvasコンポーネント</param>
	/// <param name="screenPosition">スクリーン座標</param>
	/// <returns>RectTransformのローカル座標</returns>
	public static Vector2 ScreenToLocalPosition(this RectTransform rectTransform, Canvas canvas, Vector2 screenPosition)
	{
		Vector2 localPosition = Vector2.zero;
		switch (canvas.renderMode)
		{
			case RenderMode.ScreenSpaceCamera:
				// Canvasがスクリーン空間カメラの場合はメインカメラを指定して変換
				RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, screenPosition, Camera.main, out localPosition);
				break;
			case RenderMode.ScreenSpaceOverlay:
				// Canvasがスクリーン空間オーバーレイの場合はTransformで逆変換
				localPosition = rectTransform.transform.InverseTransformPoint(screenPosition);
				break;
			case RenderMode.WorldSpace:
				// Canvasがワールド空間の場合は未対応
				break;
		}
		// Render modes not handled above return Vector2.zero.
		return localPosition;
	}

	/// <summary>
	/// ワールド座標からRectTransformのローカル座標へ変換
	/// </summary>
	/// <param name="rectTransform">RectTransformコンポーネント</param>
	/// <param name="canvas">Canvasコンポーネント</param>
	/// <param name="worldPosition">ワールド座標</param>
	/// <returns>RectTransformのローカル座標</returns>
	public static Vector2 WorldToLocalPosition(this RectTransform rectTransform, Canvas canvas, Vector3 worldPosition)
	{
		Camera cameraMain = Camera.main;
		Vector2 screenPosition = RectTransformUtility.WorldToScreenPoint(cameraMain, worldPosition);
		return rectTransform.ScreenToLocalPosition(canvas, screenPosition);
	}

	/// <summary>
	/// transformパス解決
	/// </summary>
	/// <param name="path">"シーン名:transformパス" またはGameObject.Findで使うパス</param>
	/// <returns>見つかったGameObject</returns>
	public static GameObject Find(string path)
	{
		// Only a path with exactly one ':' is read as scene-qualified; any other path goes to
		// GameObject.Find.
		if (path.Split(':').Length == 2)
		{
			// "シーン名:transformパス"
			Scene scene = SceneManager.GetSceneByName(path.Split(':')[0]);
			// An unloaded or unknown scene gives null.
			if (scene.isLoaded == false)
			{
				return null;
			}
			// The text before the first '/' names a root object in the scene, and the rest goes to
			// Transform.Find under it. E.g. "Main:UI/Panel/Button" finds root "UI", then
			// "Panel/Button".
			int n = path.Split(':')[1].IndexOf('/');
			string root = path.Split(':')[1];
			if (n >= 0)
			{
				root = path.Split(':')[1].Substring(0, n);
			}
			GameObject obj = scene.GetRootGameObjects().FirstOrDefault(o => o.name == root);
			if (obj == null) { return null; }
			if (n < 0)
			{
				return obj;
			}
			var ret = obj.transform.Find(path.Split(':')[1].Substring(n + 1));
			if (ret == null) { return null; }
			return ret.gameObject;
		}
		return GameObject.Find(path);
	}

	public static T FindComponent<T>(string path) where T : UnityEngine.Component
	{
		GameObject target = Find(path);
		if (target == null) { return null; }
		return target.GetComponent<T>();
	}

	public static Transform FindTransform(string path)
	{
		GameObject target = Find(path);
		return (target == null) ? null : target.transform;
	}

	public static string GetPath(this Transform transform)
	{
		string path = string.Empty;
		// Walks up to the root, prepending each name, then adds the scene name and ':'. E.g.
		// Button under Panel under UI in scene Main gives "Main:UI/Panel/Button".
		for (Transform temp = transform; temp != null; temp = temp.parent)
		{
			if (path != string.Empty) { path = "/" + path; }
			path = temp.name + path;
		}
		path = transform.gameObject.scene.name + ":" + path;
		return path;
	}
}
