using UnityEngine;

namespace Gartefen.Text
{
	/// <summary>
	/// Shows the text table entry with the given id in the Text beside it, in the TextManager's
	/// current language; refreshed when enabled and whenever the TextManager changes language.
	/// </summary>
	[RequireComponent(typeof(UnityEngine.UI.Text))]
	public class TextData : MonoBehaviour
	{
		[SerializeField]
		private string id;

		private void OnEnable()
		{
			UpadateText();
		}

		public void UpadateText()
		{
			var text = GetComponent<UnityEngine.UI.Text>();
			var manager = TextManager.Instance;
			if (text == null || manager == null)
			{
				return;
			}
			text.text = manager.GetText(id);
		}
	}
}
