/*
 * Holds one AudioSource and exposes the component through a static reference set in Awake, so
 * other panels can start and stop it. The background-sound preference sets the volume once, at
 * Awake.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    [HideInInspector]
    public AudioSource _ASound;

    #region 初始化
    /// <summary>
    /// Only valid after this component's Awake has run; the last instance to wake overwrites it.
    /// </summary>
    public static SoundManager initsance;
    #endregion

    //播放音效
    public void PlaySound(AudioClip soundName)
    {
        // PlayOneShot lets clips overlap on the shared source without stopping what is already
        // playing.
        _ASound.PlayOneShot(soundName);
    }


    //Use this for initialization
    void Awake()
    {

        initsance = this;
        _ASound = GetComponent<AudioSource>();
        // A stored value of 1 mutes the source; any other value, including an unset key, plays at
        // half volume.
        if (PlayerPrefs.GetInt(Constant.BgSound) == 1)
        {
            _ASound.volume = 0;
        }
        else {

            _ASound.volume = 0.5f;
        }
    }

    void Start()
    {

    }
    // Update is called once per frame
    void Update()
    {

    }
}
