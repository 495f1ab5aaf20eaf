using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager instance;

    public AudioSource audioSource1;//复用的音乐，如伤害音乐
    public AudioSource audioSource2;//背景播放的音乐
    public AudioSource audioSource3;

    






    // Use this for initialization
    void Start()
    {

        // Set in Start, so any script calling instance from its own Start may find it still null.
        instance = this;





    }

    // Update is called once per frame
    void Update()
    {

    }
    public void PlayOnShotMusic(AudioClip clip)
    {
        // One-shot clips overlap on audioSource3 without interrupting each other.
        audioSource3.PlayOneShot(clip);
        
    }

    /// <summary>
    /// 播放背景音乐
    /// </summary>
    public void StartPlay()
    {
        audioSource2.UnPause();
    }

    /// <summary>
    /// 停止播放背景音乐
    /// </summary>
    public void StopPlaying()
    {
        audioSource2.Pause();
    }

}
