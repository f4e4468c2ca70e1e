using UnityEngine;



public class TestSoundRef : MonoBehaviour
{
    /// <summary>
    /// Event holds an FMOD event path. Playback starts on every enable, not only the first.
    /// </summary>
    [FMODUnity.EventRef]
    public string Event = string.Empty;
    // Start is called before the first frame update
    void Start()
    {
    }
    private void OnEnable() {
        SoundUtils.PlayMusic(Event, default(Vector3), 10);
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void DisableMusic()
    {
        SoundUtils.DisableMusic();
    }
    public void EnableMusic()
    {
        SoundUtils.EnableMusic();
    }
}
