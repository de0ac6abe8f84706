// Stands in for Steamworks.NET's SteamManager helper (global namespace): the one object that holds
// the Steam session. Asking Initialized creates it when no scene holds one; it survives scene
// loads, starts the session, runs Steam's callbacks every frame and ends the session when destroyed.
using UnityEngine;
using Steamworks;

public class SteamManager : MonoBehaviour
{
    static SteamManager s_instance;
    bool m_bInitialized;

    public static bool Initialized
    {
        get
        {
            // Started here too, not only in Awake: an object made while a scene is built wakes later.
            if (s_instance == null) new GameObject("SteamManager").AddComponent<SteamManager>().Open();
            return s_instance.m_bInitialized;
        }
    }

    void Awake() { Open(); }

    void Open()
    {
        if (ReferenceEquals(s_instance, this)) return;
        if (s_instance != null) { Destroy(gameObject); return; }
        // One that was destroyed before it woke never ran OnDestroy: its session ends here.
        if (!ReferenceEquals(s_instance, null)) SteamAPI.Shutdown();
        s_instance = this;
        DontDestroyOnLoad(gameObject);
        m_bInitialized = SteamAPI.Init();
    }

    void Update()
    {
        if (m_bInitialized) SteamAPI.RunCallbacks();
    }

    void OnDestroy()
    {
        if (!ReferenceEquals(s_instance, this)) return;
        s_instance = null;
        if (m_bInitialized) SteamAPI.Shutdown();
    }
}
