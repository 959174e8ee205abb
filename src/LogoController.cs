/*
 * Plays the startup sequence: it loads save data and screen settings, plays a logo movie, then
 * shows the logo animation for up to three seconds and fades to black before loading the Title
 * scene. Either step ends early when Cancel or Submit is pressed.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;


using MoivePlay;

using Debug = UnityEngine.Debug;


/// <summary>
/// Logo movieの再生をまとめるコンポーネント
/// </summary>

public class LogoController : MonoBehaviour, IMoviePlayerEvent
{

    [SerializeField]
    private MoviePlayerManager moviePlayer;
    [SerializeField]
    private Animation cloudsLogo;

    [SerializeField]
    private Animation unityLogo;

    private void Awake()
    {
        var result = SteamManager.Initialized;

        // Save data and screen settings are loaded in Awake so they are in place before Start
        // begins the sequence.
        Singleton<SaveData>.Instance.LoadAll();
        Singleton<SaveData>.Instance.ApplyScreenSetting();
    }

    IEnumerator Start() {
        cloudsLogo.gameObject.SetActive(false);
        unityLogo.gameObject.SetActive(false);

        //Unityロゴ再生
        moviePlayer.PLay();


        // Waits until the player reports Play, then keeps waiting until the movie stops by itself
        // or a skip key is pressed.
        yield return new WaitWhile(() => moviePlayer.Status!=MovieStatus.Play);

        yield return new WaitWhile(() => moviePlayer.Status == MovieStatus.Play && !IsSkip());

        moviePlayer.Stop();
        moviePlayer.gameObject.SetActive(false);

        //ロゴムービー再生

        yield return null;


        float endTime = 0;

        unityLogo.gameObject.SetActive(false);
        cloudsLogo.gameObject.SetActive(true);


        cloudsLogo.Stop();
        cloudsLogo.Rewind(cloudsLogo.clip.name);
        cloudsLogo.Play(cloudsLogo.clip.name);



        // Uses real time since startup, so the three-second wait does not depend on
        // Time.timeScale.
        endTime = Time.realtimeSinceStartup + 3.0f;

        yield return new WaitWhile( ()=> Time.realtimeSinceStartup < endTime && !IsSkip());

        // The fade to black lasts 0.5 seconds and loads Title from its completion callback.
        CameraFade.StartAlphaFade(Color.black, false, 0.5f, 0, () => SceneManager.LoadScene("Title"));
    }

    private bool IsSkip() {
        return SystemManager.Instance.GamePad.GetKeyDown(InputKeys.Cancel) ||
          SystemManager.Instance.GamePad.GetKeyDown(InputKeys.Submit);
    }

    /// <summary>
    /// The flow is driven by polling the player's Status in Start, so this event handler does
    /// nothing.
    /// </summary>
    public void OnStopMovie()
    {

    }


}
