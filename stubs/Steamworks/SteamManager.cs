// Stand-in for the usual Steamworks.NET helper component: starts the Steam client stand-in and pumps its callbacks.
using UnityEngine;
using Steamworks;

/// <summary>
/// Created on first use of Initialized (a "SteamManager" object kept across scene loads). Awake starts
/// the client; Update delivers callbacks and call results every frame.
/// </summary>
[DisallowMultipleComponent]
public class SteamManager : MonoBehaviour
{
    static SteamManager s_instance;
    bool m_bInitialized;

    static SteamManager Instance
    {
        get
        {
            if (s_instance == null) new GameObject("SteamManager").AddComponent<SteamManager>();
            return s_instance;
        }
    }

    public static bool Initialized => Instance != null && Instance.m_bInitialized;

    protected virtual void Awake()
    {
        if (s_instance != null && s_instance != this) { Destroy(gameObject); return; }
        s_instance = this;
        DontDestroyOnLoad(gameObject);
        m_bInitialized = SteamAPI.Init();
    }

    protected virtual void OnDestroy()
    {
        if (!ReferenceEquals(s_instance, this)) return;
        s_instance = null;
        if (m_bInitialized) SteamAPI.Shutdown();
    }

    protected virtual void Update()
    {
        if (m_bInitialized) SteamAPI.RunCallbacks();
    }
}
