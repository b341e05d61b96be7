/*
 * Holds the team count and joystick mode as a single instance that survives scene loads, and
 * toggles music muting with the M key.
 */
using UnityEngine;

public class PersistentConfiguration : MonoBehaviour
{

    private static PersistentConfiguration instance = null;
    public static PersistentConfiguration Instance
    {
        get
        {
            return instance;
        }
    }

    [SerializeField]
    private bool separateJoysticks = false;

    private bool music;
    [SerializeField]
    private int teamCount = 2;

    public int TeamCount { get { return teamCount; } set { teamCount = value; } }
    public bool SeparateJoysticks { get { return separateJoysticks; } set { separateJoysticks = value; } }

    void Awake()
    {
        // A copy loaded with a later scene reapplies the surviving instance's mute setting to that
        // scene's main camera, then removes itself.
        if (instance != null && instance != this)
        {
            RefreshMusicActivation();
            Destroy(this.gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(this.gameObject);

        Music = true;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.M))
            Music = !Music;
    }

    protected bool Music
    {
        get { return music; }
        set
        {
            music = value;
            RefreshMusicActivation();
        }
    }

    private void RefreshMusicActivation()
    {
        // Needs a main camera with an AudioSource. It reads through Instance, so a duplicate
        // applies the setting of the instance that is kept.
        Camera.main.GetComponent<AudioSource>().mute = !Instance.Music; 
    }



}
