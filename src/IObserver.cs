/// <summary>
/// Receives menu events from a subject.
/// </summary>
public interface IObserver
{
	void OnNotify(MenuEvent eventType, object data);
}
