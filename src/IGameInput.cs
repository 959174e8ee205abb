using UnityEngine;

/// <summary>
/// The game's input as SystemManager.GamePad: action keys by InputKeys, the move axis and the key
/// assignment table (row InputGroup, column InputKeys).
/// </summary>
public interface IGameInput
{
	IGameInput Instance { get; }
	int PlayerId { get; set; }
	int KeyToIndex(InputKeys key);
	int GroupToIndex(InputGroup grp);
	InputKeys GetAnyGameKey();
	void SetKeyDown(InputKeys key);
	string[][] Assign { get; set; }
	bool GetKey(InputKeys key);
	bool GetKeyDown(InputKeys key);
	bool GetKeyUp(InputKeys key);
	Vector2 GetMoveAxis();
	void ClearKeyStates();
	void SetKeyPressed(InputKeys key);
	string GetAnyGamePadKey();
	void SetDefaultKeyAssign();
}
