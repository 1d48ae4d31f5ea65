/*
 * Option buttons for music and sound. Each passes the negated StartSceneManager flag to
 * AudioManager and to SaveSoundAndMusic, then sets the off icon from the StartSceneManager flag
 * read after saving.
 */
using UnityEngine;

public class SoundAndMusicOnOff : MonoBehaviour
{
    public StartSceneManager startSceneManager;

    public void MusicOnOffClick()
    {
        AudioManager.instance.SetMusicOnOff(!startSceneManager.musicOn);

        startSceneManager.SaveSoundAndMusic(startSceneManager.soundsOn, !startSceneManager.musicOn);
        startSceneManager.musicOffSprite.SetActive(!startSceneManager.musicOn);

    }

    public void SoundOnOffClick()
    {
        AudioManager.instance.SetSoundOnOff(!startSceneManager.soundsOn);
        startSceneManager.SaveSoundAndMusic(!startSceneManager.soundsOn, startSceneManager.musicOn);
       
        startSceneManager.soundOffSprite.SetActive(!startSceneManager.soundsOn);
    }

}
