/*
 * Holds observer callbacks in one ObserverList delegate and calls them all with each MenuEvent and
 * its data through Notify.
 */
using UnityEngine;

public class SubjectComponent
{
    ObserverList ObserverList_;

    public void AddObserver(ObserverList observer)
    {
        // Removing first means adding the same observer twice still leaves one registration.
        ObserverList_ -= observer;
        ObserverList_ += observer;
    }

    public void RemoveObserver(ObserverList observer)
    {
        ObserverList_ -= observer;
    }

    // 各ビューを動かす
    public void Notify(MenuEvent eventType, object data = null)
    {
        // The delegate is null when no observers are registered, so Notify then does nothing.
        if (ObserverList_ != null)
        {
            ObserverList_(eventType, data);
        }
    }
}
