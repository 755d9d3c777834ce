using UnityEngine;

/// <summary>
/// Plays the effects and the looping sounds, each only while the player has not switched it off.
/// </summary>
public class SoundController : MonoBehaviour
{
    public static SoundController instance;
    // One-shot effects, by the index the scripts pass to turnOnMusic.
    public AudioSource[] musics;
    // Looping sources, by the index passed to turnOnSound and turnOffSound.
    public AudioSource[] sounds;

    void Awake()
    {
        instance = this;
    }
    /// <summary>
    /// 0 asks for sound, 1 for music: each is on unless its key (28 or 29) holds 1.
    /// </summary>
    public bool checkTurnOnSoundMusic(int i)
    {
        return SaveGame.instance.getKey(StaticVar.keySaveGame[28 + i], 0) != 1;
    }
    public void turnOnMusic(int i)
    {
        if (checkTurnOnSoundMusic(1))
        {
            musics[i].Play();
        }
    }
    public void turnOnSound(int i)
    {
        if (checkTurnOnSoundMusic(0))
        {
            sounds[i].loop = true;
            sounds[i].Play();
        }
    }
    public void turnOffSound(int i)
    {
        sounds[i].Stop();
    }
}
