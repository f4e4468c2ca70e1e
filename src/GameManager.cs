/*
 * Singleton that raises the target frame rate. Through SetPlayer, it marks a spawned object as the
 * main player, points the 2D camera at it with the in-game size and vertical offset, and raises a
 * SetMainCharacterEvent. It also records the player's Photon view ID when the object has a network
 * sync component.
 */
using UnityEngine;
using static GameEvent;
using Com.LuisPedroFonseca.ProCamera2D;

public class GameManager : Singleton<GameManager>
{
    public Transform player;
    public ProCamera2D cam2D;
    public ProCamera2DShake camShake;
    /// <summary>
    /// Stays -1 until SetPlayer finds a CharacterNetworkViewSync on the player.
    /// </summary>
    public int playerViewID = -1;
    void Awake()
    {
        Application.targetFrameRate = 300;
    }

    public void SetPlayer(GameObject obj)
    {
        player = obj.transform;
        player.GetComponent<CharacterMainController>().isMainPlayer = true;
        cam2D.AddCameraTarget(player);
        cam2D.GameCamera.orthographicSize = GameConst.INGAME_CAM_SIZE;
        cam2D.OffsetY = GameConst.CAM_OFFSET_Y;
        GameUtils.RaiseMessage(SingletonClass<SetMainCharacterEvent>.Instance);

        if (player.GetComponent<CharacterNetworkViewSync>() != null)
            playerViewID = player.GetComponent<CharacterNetworkViewSync>().PhotonView.viewID;
    }
}
