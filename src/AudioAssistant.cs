using UnityEngine;

/// <summary>
/// Plays the music and the sounds, found by name among Clips.
/// </summary>
public class AudioAssistant : MonoBehaviour
{
    public static AudioAssistant main;

    [SerializeField]
    private AudioClip[] Clips;

    private AudioSource music;

    private void Awake()
    {
        main = this;
        music = gameObject.AddComponent<AudioSource>();
    }

    private AudioClip GetClip(string name)
    {
        return System.Array.Find(Clips, clip => clip.name == name);
    }

    public void PlayMusic(string name)
    {
        music.clip = GetClip(name);
        music.Play();
    }

    /// <summary>
    /// Plays once, over the music.
    /// </summary>
    public static void Shot(string name)
    {
        main.music.PlayOneShot(main.GetClip(name));
    }
}
