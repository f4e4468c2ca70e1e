/*
 * Emote button: it toggles the emote panel, and picking an emote sends it over Photon under the
 * local player's online ID, closes the panel and locks the button for five seconds; the button
 * hides itself in training and tutorial modes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ButtonEmotions : MonoBehaviour
{
    public GameObject panelEmotion;

    private CharacterMainController characterMainController;
    // Use this for initialization
    void Start()
    {
        if (PvPManager.Instance.MyPvPGameMode == PvPManager.PvPGameMode.TRAINING || PvPManager.Instance.MyPvPGameMode == PvPManager.PvPGameMode.TUT)
        {
            gameObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ShowOnOffEmotion()
    {
        panelEmotion.SetActive(!panelEmotion.activeInHierarchy);
    }

    public void TurnOffEmotion()
    {
        panelEmotion.SetActive(false);
    }

    public void SendEmotion(int id)
    {
        // The emote is sent only while a player view ID is assigned (not -1); the panel still
        // closes and the cooldown still runs either way.
        if (Singleton<GameManager>.Instance.playerViewID != -1)
        {
            PhotonPvPManager.Instance.SendEmotion(id, PvPManager.MyPlayer.OnlineController.playerData.PlayerInfor.OnlineID);
        }

        TurnOffEmotion();
        StartCoroutine(IEDelayEmotion());
    }

    IEnumerator IEDelayEmotion()
    {
        GetComponent<Button>().interactable = false;
        yield return new WaitForSeconds(5.0f);
        GetComponent<Button>().interactable = true;
    }
}
