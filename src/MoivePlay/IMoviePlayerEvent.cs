/*
 * Declares a movie-end callback that Unity's event system can deliver.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace MoivePlay
{
    public interface IMoviePlayerEvent : IEventSystemHandler
    {
        //ムービー再生終了
        void OnStopMovie();
    }
}
