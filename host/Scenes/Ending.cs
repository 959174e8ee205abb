using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>
	/// The staff roll: game input and the sound manager (the credits music) if none yet, the text manager, the
	/// wave line ("GameObject/Image (4)/Line"), two image renderers and the roll, whose first child
	/// is the row prefab (Position and Name texts) and whose second is kept as it is.
	/// </summary>
	public static void Ending()
	{
		// Both live on from the scenes before; placed only when this scene is the first.
		if (GameInputStgInput.Instance == null) { new GameObject("GameInput").AddComponent<GameInputStgInput>(); }
		if (SoundManager.Instance == null) { Mission.SoundManager(); }

		var text = GameData.Inactive("TextManager");
		text.AddComponent<TextManager>().TextMaster = GameData.Table<TextMaster>("TextMaster");
		text.SetActive(true);

		var wave = new GameObject("GameObject");
		var image = new GameObject("Image (4)");
		image.transform.SetParent(wave.transform, false);
		var line = new GameObject("Line").AddComponent<LineRenderer>();
		line.transform.SetParent(image.transform, false);
		line.positionCount = 256;

		var canvas = new GameObject("Canvas").AddComponent<Canvas>();
		var frame = new GameObject("StaffRoll").AddComponent<RectTransform>();
		frame.SetParent(canvas.transform, false);
		frame.sizeDelta = new Vector2(1920f, 1080f);
		var roll = GameData.Inactive("Roll", frame);
		roll.AddComponent<RectTransform>().sizeDelta = new Vector2(1200f, 1200f);
		var row = GameData.Inactive("Row", roll.transform);
		new GameObject("Position").AddComponent<Text>().transform.SetParent(row.transform, false);
		new GameObject("Name").AddComponent<Text>().transform.SetParent(row.transform, false);
		new GameObject("Title").AddComponent<Text>().transform.SetParent(roll.transform, false);

		var images = new Sprite[3];
		for (int i = 0; i < images.Length; i++) { images[i] = new Sprite { name = "StaffRollImage" + (i + 1) }; }
		roll.AddComponent<StaffRollController>()
			.Set("textManager", text.GetComponent<TextManager>())
			.Set("sp1", new GameObject("Image1").AddComponent<SpriteRenderer>())
			.Set("sp2", new GameObject("Image2").AddComponent<SpriteRenderer>())
			.Set("images", images);
		roll.SetActive(true);
	}
}
