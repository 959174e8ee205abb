/*
 * Plays a VideoClip from Resources into a RenderTexture shown through a RawImage, with sound
 * routed to an AudioSource. Initialize must run before SetRenderTexture or any playback call, as
 * they use the components it adds. The status field tracks the player's own idea of its state, and
 * Update switches it to Stop once the clip nears its end, which is how callers learn that playback
 * finished.
 */
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.Video;

namespace MoivePlay
{
    public class MoviePlayer : MonoBehaviour, IMoviePlayer
    {
        public string MoviePath { get; set; }

        public MovieStatus Status
        {
            get { return status; }
            private set { status = value; }
        }
        VideoClip videoClip;

        VideoPlayer videoPlayer;

        public string MovieFullPath
        {
            get
            {
                return MoviePath;
            }
        }

        MovieStatus status = MovieStatus.Stop;

        public void Initialize()
        {
            gameObject.AddComponent<RawImage>();

            // MoviePath is a Resources path; the as cast yields null if the loaded asset is not a
            // VideoClip.
            videoClip = Resources.Load(MovieFullPath) as VideoClip;


            videoPlayer = gameObject.AddComponent<VideoPlayer>();
            videoPlayer.renderMode = VideoRenderMode.RenderTexture;


            AudioSource audioSource = gameObject.AddComponent<AudioSource>();

            videoPlayer.audioOutputMode = VideoAudioOutputMode.AudioSource;
            // Audio track 0 is enabled and sent to the added AudioSource so the movie's sound
            // plays through the scene.
            videoPlayer.EnableAudioTrack(0, true);
            videoPlayer.SetTargetAudioSource(0, audioSource);


            videoPlayer.clip = videoClip;
        }

        public bool Pause()
        {
            switch (Status)
            {
                case MovieStatus.Play:
                    videoPlayer.Pause();
                    break;
                case MovieStatus.Stop:
                    break;
                case MovieStatus.Pause:
                    break;
                default:
                    break;
            }

            // The state becomes Pause whatever it was before, even from Stop; every call reports
            // success.
            status = MovieStatus.Pause;
            return true;
        }

        public bool Play()
        {
            switch (Status)
            {
                // Already playing: the video player is not touched, only the status is set again.
                case MovieStatus.Play:
                    break;
                case MovieStatus.Pause:
                    videoPlayer.Play();
                    break;
                case MovieStatus.Stop:
                    videoPlayer.Play();
                    break;
                default:
                    break;
            }

            status = MovieStatus.Play;

            return true;
        }

        public bool Stop()
        {
            switch (Status)
            {
                case MovieStatus.Play:
                    videoPlayer.Stop();
                    break;
                case MovieStatus.Pause:
                    videoPlayer.Stop();
                    break;
                case MovieStatus.Stop:
                    videoPlayer.Stop();
                    break;
                default:
                    break;
            }

            status = MovieStatus.Stop;
            return true;
        }

        public void SetCamera(Camera camera)
        {
        }

        /// <summary>
        /// The same texture goes to the RawImage and the VideoPlayer, so the frames the video
        /// writes are what the image shows.
        /// </summary>
        public void SetRenderTexture(RenderTexture tex)
        {
            RawImage img = gameObject.GetComponent<RawImage>();
            img.texture = tex;

            videoPlayer.targetTexture = tex;
        }

        public void Start()
        {
        }

        public void Update()
        {
            // Within 0.05 seconds of the clip's end the state is set to Stop without calling the
            // video player, which lets pollers of Status see that the movie finished.
            if (videoPlayer != null && videoPlayer.time >= videoPlayer.clip.length - 0.05f)
            {
                status = MovieStatus.Stop;
            }
        }
    }
}
