using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the headquarters menu when the scene starts and tears it down on right click.
/// </summary>
public class MenuSceneManager : MonoBehaviour {
	private UIMenu UkIMenu;
	// Use this for initialization
	void Start() {
		UkIMenu = UIMenu.CreateInstance(gameObject);
		UkIMenu.LoadMenu( MenuType.OperationsHeadquarters );//メニューの生成
	}

	// Update is called once per frame
	void Update() {

		// Mouse button 1 is the right button; each press calls UnLoadMenu again, even after the
		// menu is gone.
		if (Input.GetMouseButtonDown(1)) {
			Debug.Log("down");
			UkIMenu.UnLoadMenu();//メニューの破棄
		}
	}
}
