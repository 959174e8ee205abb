using UnityEngine;

/// <summary>
/// Data for one mission as shown on the selection screen.
/// </summary>
public class MissonInfomation {
	public int	    Id; //ミッションID
	public int      Stage; //解放ステージ
	public string   MissionTitle; //ミッション名
	public string   MissionDescription; //引数は固定
	public string   ImageID; // イメージ画像ID
	public bool     IsCleared;//クリアしているか
}
