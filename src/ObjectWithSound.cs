/*
 * Plays an FMOD event chosen in the inspector according to its SOUND_TYPE. On enable it plays a
 * one-shot for SOUND_AWAKE or starts music for MUSIC, and it stops music on disable. For
 * SOUND_BUTTON, Awake hooks a Button click and a Toggle change on the same GameObject. PlaySound
 * lets other code play any event at this volume.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FMODUnity;
public class ObjectWithSound : MonoBehaviour
{
    public SOUND_TYPE type;
    [EventRef]
    public string soundEvent = string.Empty;
    [Range(0, 100)]
    public int volume = 10;
	private void OnEnable()
	{
        if (type == SOUND_TYPE.SOUND_AWAKE)
        {
            SoundUtils.PlaySound(soundEvent, Vector3.zero, volume);
        }


        if (type == SOUND_TYPE.MUSIC)
        {
            SoundUtils.PlayMusic(soundEvent, Vector3.zero, volume);
        }
    }

	IEnumerator IEPlaySound(float time)
	{
        yield return new WaitForSeconds(time);
	}

    void Awake()
    {
        // type is read only here, so setting SOUND_BUTTON after Awake attaches no listeners.
        if(type == SOUND_TYPE.SOUND_BUTTON)
        {
            Button b = this.GetComponent<Button>();
            if(b != null)
            {
                b.onClick.AddListener(PlayButtonSound);
            }

            Toggle t = this.GetComponent<Toggle>();
            if(t != null)
            {
                t.onValueChanged.AddListener(PlayToggleSound);
            }

        }
    }

    private void PlayToggleSound(bool arg0)
    {
        // Toggle sounds play only when switched on, not when switched off.
        if(arg0)
        {
            SoundUtils.PlaySound(soundEvent, Vector3.zero, volume);
        }
    }

    private void PlayButtonSound()
    {
        SoundUtils.PlaySound(soundEvent, Vector3.zero, volume);
    }

    public void PlaySound(string sound)
    {
        SoundUtils.PlaySound(sound, Vector3.zero, volume);
    }
	private void OnDisable()
	{
        if (type == SOUND_TYPE.MUSIC)
        {
            SoundUtils.StopMusic();
        }
    }
}
