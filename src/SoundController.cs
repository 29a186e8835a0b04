/*
 * Plays button or menu-music sound through whichever AudioSources the scene assigns.
 */
using UnityEngine;

public class SoundController : MonoBehaviour {
    public AudioSource buttonSound;
    public AudioSource menuMusic;

    public void ButtonSoundPlay() {
        buttonSound.Play();
    }

    public void MenuMusicPlay() {
        menuMusic.Play();
    }
}
