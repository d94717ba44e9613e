/*
 * Moves the camera, fits it to the view with added components, and plays looping background music.
 * In Follow mode each fixed step centres the camera between the leftmost and rightmost visible
 * actors. Automatic mode tweens the camera to a target only when the level-switch message arrives,
 * and Still leaves it in place. Background volume is stored unscaled and scaled down while game
 * voice is open, so BgmSetting and the voice handler both derive the AudioSource volume from that
 * stored value.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using GlobalMessage;

public class CameraController : MonoBehaviour
{
    public static CameraController s_Instance;

    [Tooltip("调整本场景相机移动模式")]
    [SerializeField]
    public moveType CameramoveType = moveType.Follow;

    [Header("自动移动的目的地X")]
    [SerializeField]
    private Transform endTrans;
    /// <summary>
    /// Passed to DOMove as the tween duration in seconds, so a larger value makes the automatic
    /// move slower.
    /// </summary>
    [Tooltip("调节摄像机自动移动速度")]
    [Range(8, 50)]
    [SerializeField]
    private float automaticSpeed = 20f;

    [HideInInspector]
    public List<Actor> actors;

    private bool wait = true;
    private bool gameVoiceOpen = true;
    private BoxCollider2D leftCollider;
    private BoxCollider2D rightCollider;
    private AudioSource audioSource;
    private Camera cam;

    private float max_X;
    private float min_X;

    float volume;
    const float voiceVolume = 0.3f;
    public enum moveType
    {
        Still,
        Automatic,
        Follow,
    }

    void Awake()
    {
        // cam must be set before SetBorder, which converts viewport edges with it. Resetting the
        // position to x = 0 first makes SetBorder's world x values equal the colliders' local
        // offsets.
        cam = GetComponent<Camera>();
        gameObject.AddComponent<FitCameraRect>();
        gameObject.AddComponent<ShakeCamera>().enabled = false;
        s_Instance = this;
        transform.position = new Vector3(0, 0, -10);
        SetBorder();
        // The camera renders every layer except layer 13, and its own object goes on layer 12.
        GetComponent<Camera>().cullingMask = ~(1 << 13);
        gameObject.layer = 12;
        cam.depth = 0;
    }

    private void Start()
    {
        var controlPage = Instantiate(GlobalData.Instance.controlPagePrefabe);
        var prop = Instantiate(GlobalData.Instance.propManager);
        MessagingSystem.Instance.AttachListener(typeof(SwitchLevelPageCloseMessage), HandleCameraAutoMove);
        MessagingSystem.Instance.AttachListener(typeof(VoiceStateChangeMessage), HandleSoundVolumeChangeMessage);
        actors = new List<Actor>(GameController.Instance.allActors.Values);

        audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.clip = AudioManager.s_Instance.BackGroundAudio;
        audioSource.loop = true;

        // BgmSetting writes the AudioSource volume, so the source has to be created above first.
        BgmSetting(ETModel.LocalDB.GetSoundVolume(SoundType.BGM));
        audioSource.Play();
    }

    /// <summary>
    /// Takes the smallest and largest x among the player and every non-hidden actor and eases
    /// toward their midpoint. For example, a player at 2 with actors at -4 and 6 gives a target x
    /// of 1. At a 0.02-second step the lerp factor is 0.6, so 60 percent of the gap closes each
    /// step.
    /// </summary>
    void SetTartget()
    {
        wait = false;
        min_X = max_X = PlayerController.Instance.transform.position.x;
        foreach (var item in actors)
        {
            if (!item.isHide)
            {
                if (item.transform.position.x > max_X)
                {

                    max_X = item.transform.position.x;
                }
                if (item.transform.position.x < min_X)
                {
                    min_X = item.transform.position.x;
                }
            }
        }
        transform.position = Vector3.Lerp(transform.position, new Vector3((max_X + min_X) / 2, 0, -10), Time.deltaTime * 30);
    }

    void FixedUpdate()
    {
        switch (CameramoveType)
        {
            case moveType.Still:
                break;
            case moveType.Automatic:
                break;
            case moveType.Follow:
                if (wait)
                {
                    SetTartget();
                    // SetTartget clears wait, and setting it back here makes Follow mode recompute
                    // on every fixed step.
                    wait = true;
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Adds two 10 by 30 colliders centred half a width beyond the left and right viewport edges,
    /// so their inner sides meet the screen edges. A left edge at world x -8.9 puts the left centre
    /// at -13.9. They move with the camera.
    /// </summary>
    void SetBorder()
    {
        leftCollider = gameObject.AddComponent<BoxCollider2D>();
        rightCollider = gameObject.AddComponent<BoxCollider2D>();
        rightCollider.size = leftCollider.size = new Vector2(10, 30);
        var leftX = cam.ViewportToWorldPoint(new Vector2(0, 0)).x - leftCollider.size.x / 2;
        var rightX = cam.ViewportToWorldPoint(new Vector2(1, 0)).x + rightCollider.size.x / 2;
        leftCollider.offset = new Vector2(leftX, 0);
        rightCollider.offset = new Vector2(rightX, 0);
    }


    /// <summary>
    /// Opens the UI the new map type needs, or for Tetris jumps to that map's camera position, then
    /// starts the tween in Automatic mode. Every path returns true.
    /// </summary>
    bool HandleCameraAutoMove(GlobalMessage.Message msg)
    {
        switch (PlayerController.Instance.curMapconfig.MapType)
        {
            case ETModel.MapType.Ready:
                UIManager.Instance.HideUI("UISelectRestart");
                UIManager.Instance.ShowUI("UIColorSelect");
                break;
            case ETModel.MapType.CountDown:
                UIManager.Instance.ShowUI("UICountDown");
                break;
            case ETModel.MapType.Tetris:
                transform.position = TetrisController.Instance.m_cameraVecotr3;
                break;
        }
        switch (CameramoveType)
        {
            case moveType.Still:
                return true;
            case moveType.Automatic:
                transform.DOMove(endTrans.position, automaticSpeed).SetEase(Ease.Linear).SetAutoKill();
                return true;
            case moveType.Follow:
                return true;
            default:
                return true;
        }
    }

    bool HandleSoundVolumeChangeMessage(GlobalMessage.Message msg)
    {
        if ((msg as VoiceStateChangeMessage).voiceOpen)
        {
            // Ducking scales the stored unscaled volume, for example 0.8 becomes 0.24. Turning
            // voice off restores it.
            audioSource.volume = volume * voiceVolume;
            gameVoiceOpen = true;
        }
        else
        {
            audioSource.volume = volume;
            gameVoiceOpen = false;
        }
        return true;
    }
    /// <summary>
    /// Detaches both handlers so the messaging system stops calling this camera, but only while
    /// that system is still alive.
    /// </summary>
    private void OnDestroy()
    {
        if (SingletonComponent<MessagingSystem>.IsAlive)
        {
            MessagingSystem.Instance.DetachListener(typeof(SwitchLevelPageCloseMessage), HandleCameraAutoMove);
            MessagingSystem.Instance.DetachListener(typeof(VoiceStateChangeMessage), HandleSoundVolumeChangeMessage);
        }
    }

    public void BgmSetting(float value, bool onVoiceOpen = false)
    {
        volume = value;
        // For example, a value of 0.5 plays at 0.15 while voice is open and at 0.5 otherwise.
        audioSource.volume = value * (gameVoiceOpen ? voiceVolume : 1f);
    }
}
