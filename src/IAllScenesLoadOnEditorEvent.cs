using UnityEngine.EventSystems;

/// <summary>
/// Sent in the editor once every scene of a mission is loaded.
/// </summary>
public interface IAllScenesLoadOnEditorEvent : IEventSystemHandler
{
	void OnAllScenesLoadOnEditor();
}
