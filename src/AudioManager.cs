/*
 * Plays game sound effects through a single AudioSource on a persistent object, reached through a
 * static instance. The stored volume setting is scaled down to 30% while voice is on, and the
 * voice state comes from a VoiceStateChangeMessage listener that is attached in Start and detached
 * in OnDestroy.
 */
using UnityEngine;
using GlobalMessage;

public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the last AudioManager to wake is the one other code reaches.
    /// </summary>
    public static AudioManager s_Instance;
    [HideInInspector]private AudioSource audioSource;
    [SerializeField]private AudioClip jumAudio;
    [SerializeField]private AudioClip deadAudio;
    [SerializeField]private AudioClip goldAudio;
    [SerializeField]private AudioClip buttonClip;
    public AudioClip BackGroundAudio;
    /// <summary>
    /// The unscaled user volume. audioSource.volume is derived from it by SoundSetting.
    /// </summary>
    private float volume;
    private const float voiceVolume = 0.3f;
    private bool gameVoiceOpen;
    public bool GameVoiceOpen 
    {
        get { return gameVoiceOpen; }
        // Setting the flag recomputes the output level right away from the stored volume.
        set 
        {
            gameVoiceOpen = value;
            SoundSetting(volume);
        }
    }

    void Awake()
    {
        s_Instance = this;
        audioSource = GetComponent<AudioSource>();
        // The object survives scene loads, so the same instance keeps playing across scenes.
        DontDestroyOnLoad(this);
    }

    void Start()
    {
        MessagingSystem.Instance.AttachListener(typeof(VoiceStateChangeMessage), HandleSoundVolumeChangeMessage);
        // Applies the saved sound volume once the source is available.
        SoundSetting(ETModel.LocalDB.GetSoundVolume(SoundType.Sound));

    }

    /// <summary>
    /// All effects share one AudioSource, so starting a new clip replaces whatever clip was
    /// playing.
    /// </summary>
    public void GoldAudio()
    {
        audioSource.clip = goldAudio;
        audioSource.Play();
    }

    public void OnClickAudio()
    {
        audioSource.clip = buttonClip;
        audioSource.Play();
    }

    /// <summary>
    /// Only Jump and Dead have sounds. Other animation states play nothing.
    /// </summary>
    public void ActorActionAudio(ActorAniamtionState state)
    {
        switch (state)
        {
            case ActorAniamtionState.Jump:
                audioSource.clip = jumAudio;
                audioSource.Play();
                break;
            case ActorAniamtionState.Dead:
                audioSource.clip = deadAudio;
                audioSource.Play();
                break;
        }
    }

    void OnDestroy()
    {
        // Detaches only while MessagingSystem is still alive, since it may already be destroyed
        // during shutdown.
        if (SingletonComponent<MessagingSystem>.IsAlive)
            MessagingSystem.Instance.DetachListener(typeof(VoiceStateChangeMessage), HandleSoundVolumeChangeMessage);
    }

    /// <summary>
    /// 音量控制
    /// </summary>
    /// <param name="value"></param>
    public void SoundSetting(float value)
    {
        volume = value;
        // For example, a volume of 0.8 gives 0.8 × 0.3 = 0.24 with voice on, and 0.8 with voice
        // off.
        audioSource.volume = value * (GameVoiceOpen?voiceVolume:1);
    }

    bool HandleSoundVolumeChangeMessage(GlobalMessage.Message msg)
    {
        VoiceStateChangeMessage e = msg as VoiceStateChangeMessage;
        // The GameVoiceOpen setter calls SoundSetting(volume), so the level assigned just before
        // it is replaced. The final level is always volume × 0.3 or volume.
        if (e.voiceOpen)
        {
            audioSource.volume *= voiceVolume;
            GameVoiceOpen = true;
        }
        else
        {
            audioSource.volume = volume;
            GameVoiceOpen = false;
        }
        return true;
    }
}
