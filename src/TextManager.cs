/*
 * Singleton front for a TextMaster string database. GetText looks a record up by id and returns
 * its text in the stored preview language or in a given one. It returns an empty string when the
 * database or id is null, and an "Id ... Not Found" message when the record is missing. Setting
 * Language or calling Invalidate refreshes every TextData in the scene, and Invalidate also clears
 * the cached IDs array.
 */
using System.Linq;
using UnityEngine;
using Gartefen.Text;

[ExecuteInEditMode]
public class TextManager : SingletonMonoBehaviour<TextManager>
{
	/********************************************************************************
	 * フィールドの宣言
	 ********************************************************************************/

	/// <summary>文字列データベース（アセット）</summary>
	[SerializeField]
	private TextMaster textMaster;

	/// <summary>[Editor only] プレビュー用の言語</summary>
	[SerializeField]
	private Languages language;

	/// <summary>ID配列</summary>
	private string[] ids = null;

	/********************************************************************************
	 * プロパティの宣言
	 ********************************************************************************/

	/// <summary>
	/// 文字列データベース（アセット）
	/// </summary>
	/// <value>文字列データベース</value>
	public TextMaster TextMaster { get { return textMaster; } set { textMaster = value; } }

	/// <summary>
	/// [Editor only] プレビュー用の言語
	/// </summary>
	/// <value>プレビュー用の言語</value>
	public Languages Language { get { return language; } set { language = value; UpdateAllText(); } }

	/// <summary>
	/// ID配列
	/// </summary>
	/// <value>ID配列</value>
	public string[] IDs
	{
		get
		{
			if (ids == null)
			{
				// Built once from the records' IDs and reused until Invalidate, so records added
				// later appear only after that.
				ids = TextMaster.Select(record => record.ID).ToArray();
			}
			return ids;
		}
	}

	/********************************************************************************
	 * 関数の宣言
	 ********************************************************************************/

	/// <summary>
	/// 文字列の取得
	/// </summary>
	/// <param name="id">文字列のID</param>
	/// <returns>文字列</returns>
	public string GetText(string id)
	{
		if (textMaster == null || id == null) { return string.Empty; }

		// 文字列の登録・取得
		TextMasterRecord record = textMaster.Find(id);
		if (record == null)
		{
			return "Id " + id + " Not Found";
		}
		return record.GetText(language);
	}

	/// <summary>
	/// 文字列の取得
	/// </summary>
	/// <param name="id">文字列のID</param>
	/// <param name="language">言語</param>
	/// <returns>文字列</returns>
	public string GetText(string id, Languages language)
	{
		if (textMaster == null || id == null) { return string.Empty; }

		// 文字列の登録・取得
		TextMasterRecord record = textMaster.Find(id);
		if (record == null) {
			return "Id " + id + " Not Found";
		}
			// The parameter shadows the language field, so this overload ignores the preview
			// language.
			return record.GetText(language);
	}

	/// <summary>
	/// 即時更新
	/// </summary>
	public void UpdateAllText()
	{
		// 全次元リスト作成
		TextData[] texts = GameObject.FindObjectsOfType<TextData>();

		// 次元更新
		foreach (TextData data in texts)
		{
			data.UpadateText();
		}
	}

	/// <summary>
	/// ID配列の無効化
	/// </summary>
	public void Invalidate()
	{
		ids = null;
		UpdateAllText();
	}

	/// <summary>
	/// Without a TextMaster the GameObject is destroyed and base.Awake is skipped. Otherwise the
	/// singleton is set up first, and then the database's OnEnable is called directly.
	/// </summary>
	protected override void Awake()
	{
		if (TextMaster != null)
		{
			base.Awake();
			textMaster.OnEnable();
		}
		else
		{
			Destroy(this.gameObject);
		}
	}
}
