/*
 * Shows the name assigned to one input key as text, refreshing it every frame, or hides itself
 * entirely when PS4Only is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonUsage : MonoBehaviour {

	[SerializeField]
	InputKeys key;

	string keyName;

	[SerializeField]
	bool PS4Only=true;

	// Use this for initialization
	void Start () {

		if (PS4Only)
		{
			this.gameObject.SetActive(false);
		}
		else
		{
			UpdateKey();
		}
	}
	
	// Update is called once per frame
	void Update () {

		if (!PS4Only)
		{
			UpdateKey();
		}
	}

	void UpdateKey()
	{
		// Reads the name from assignment set 2 indexed by the key's enum value; when it differs
		// from keyName, every child is hidden and only the "PC" child is shown with the name
		// padded by a space on each side.
		if (this.keyName != Singleton<SaveData>.Instance.KeyAssigns[2][(int)key])
		{
			for (int i = 0; i < this.transform.childCount; ++i)
			{
				var child = this.transform.GetChild(i);
				child.gameObject.SetActive(false);
			}

			var text = this.transform.Find("PC").GetComponent<Text>();
			text.gameObject.SetActive(true);
			text.text = " " + Singleton<SaveData>.Instance.KeyAssigns[2][(int)key] + " ";
		}
	}
}
