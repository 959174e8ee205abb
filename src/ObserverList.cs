/// <summary>
/// オブザーバデリゲートオブジェクト.
/// object型を想定.
/// </summary>
public delegate void ObserverList(MenuEvent eventType, object data);
