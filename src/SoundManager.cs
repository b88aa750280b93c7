/*
 * Singleton that starts looping background music on the shared BackgroundMusic source. It plays a
 * click sound on request through an AudioSource that it adds in Start.
 */
using PropertyViewer;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    #region Public Members

    public static SoundManager Instance;

    public AudioClip BackgroundClip;
    public AudioClip ClickClip;
    public bool DisableBackgroundMusic;

    public void PlayClickSound()
    {
        // clickSource exists only after Start, so calls must come after it.
        clickSource.Play();
    }

    #endregion

    #region Private Members

    private AudioSource clickSource;

    private bool HasBackgroundClipAndNotPlaying()
    {
        // Checking DisableBackgroundMusic first skips the BackgroundMusic lookup when music is
        // off; a clip that is already playing is left running.
        return !DisableBackgroundMusic && !BackgroundMusic.Instance.audio.isPlaying && BackgroundClip != null;
    }

    #endregion

    #region MonoBehaviour Methods

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        if (HasBackgroundClipAndNotPlaying())
        {
            BackgroundMusic.Instance.audio.clip = BackgroundClip;
            BackgroundMusic.Instance.audio.loop = true;
            BackgroundMusic.Instance.audio.Play();
        }

        clickSource = gameObject.AddComponent<AudioSource>();
        clickSource.clip = ClickClip;
    }

    #endregion
}
