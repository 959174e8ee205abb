/*
 * Shows the game-over menu label at the inspector-set index on this Text; index 0 is the re-sortie
 * label and index 1 the retreat label.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent( typeof( Text ) )]
public class GameOverMenuTextView : ViewTextBase<GameOverMenuViewModel>
{
	[SerializeField]
	int index;//描画するメニューのインデックス

	protected override bool IsView
	{
		get { return isView; }

		set
		{
			isView = value;
		}
	}

	public int Index
	{
		get { return index; }
		set { index = value; }
	}

	#region UpdateView処理

	protected override void UpdateView( object data )
	{
		TextString = ViewModelObject.ViewReference.MenuTitle[Index];
	}

	#endregion

}
