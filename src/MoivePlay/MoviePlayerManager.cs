/*
 * Creates a MoviePlayer on its own object, wires it to the serialized path and render texture, and
 * follows playback in a coroutine. When the player's status turns to Stop, either at the clip's
 * end or through Stop, it sends OnStopMovie to the assigned receiver object.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.EventSystems;

namespace  MoivePlay
{
    /// <summary>
    /// MoviePlayのコンポーネント
    /// 各ムービー生成
    /// 再生までの流れ
    /// </summary>
    public class MoviePlayerManager : MonoBehaviour {

        [SerializeField]
        Camera TargetCamera;

        [SerializeField]
        RenderTexture renderTextuer;

        [SerializeField]
        GameObject eventReciever;

        IMoviePlayer moviePlayer;

        [SerializeField]
        string moviePath = "Movies/012702_Logo_Black_1920x1080";


        //moviePlayerのStatusの値を返す。
        public MovieStatus Status
        {
            get
            {
                // Reads from the player created in PLay, so it is only usable after PLay has run.
                return moviePlayer.Status;
            }
        }
        public void PLay()
        {
            Debug.Log("Init");
            // Each call adds a new MoviePlayer component to this object.
            moviePlayer = gameObject.AddComponent<MoviePlayer>();
            moviePlayer.MoviePath = moviePath;
            moviePlayer.Initialize();
            moviePlayer.SetCamera(TargetCamera);
            moviePlayer.SetRenderTexture(renderTextuer);


            StartCoroutine(PlayMovie());
        }

        IEnumerator PlayMovie()
        {
            Debug.Log("Movie Play");
            moviePlayer.Play();

            // Play sets the status to Play at once, so this loop normally ends on its first check.
            while ( moviePlayer.Status != MovieStatus.Play)
            {
                yield return null;
            }

            while (true)
            {
                // Polled once per frame; Stop here comes from the player's end-of-clip check or
                // from this manager's Stop.
                if(moviePlayer.Status == MovieStatus.Stop)
                {
                    break;
                }

                yield return null;

            }

            //ムービー終了イベント を飛ばす
            if(eventReciever != null)
            {
                // ExecuteEvents calls OnStopMovie on the receiver's components that implement
                // IMoviePlayerEvent.
                ExecuteEvents.Execute<IMoviePlayerEvent>(
                       target: eventReciever, 
                       eventData: null,
                       functor: (recieveTarget, y) => recieveTarget.OnStopMovie()
                        );
            }

            Debug.Log("Movie Stop");
            
            yield break;
        }


        public void Stop()
        {
            // Setting the player to Stop also lets PlayMovie leave its loop on the next frame and
            // send the stop event.
            moviePlayer.Stop();
         
        }



    }
}
