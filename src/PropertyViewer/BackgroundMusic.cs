namespace PropertyViewer
{
    using UnityEngine;

    /// <summary>
    /// Holds the AudioSource of the background music. It is kept across level loads, so the music
    /// plays on; SoundManager starts it.
    /// </summary>
    [RequireComponent(typeof(AudioSource))]
    public class BackgroundMusic : MonoBehaviour
    {
        /// <summary>
        /// Singleton instance of background music
        /// </summary>
        public static BackgroundMusic Instance
        {
            get;
            private set;
        }

        /// <summary>
        /// Awake method of the Unity engine
        /// </summary>
        private void Awake()
        {
            // The first instance is kept; the copy that a loaded level brings is removed.
            if (Instance == null)
            {
                Instance = this;
                DontDestroyOnLoad(this.gameObject);
            }
            else
            {
                Destroy(this.gameObject);
            }
        }
    }
}
