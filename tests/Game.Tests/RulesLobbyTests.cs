using UnityEngine;
using Xunit;

/// <summary>
/// Matchmaking: with no room to join, the lobby makes its own room under the short lobby keys and
/// gets ready with this player's loadout; cancelling closes the room to searches.
/// </summary>
public class RulesLobbyTests
{
    [Fact]
    public void MatchingFallsBackToOwnRoomKeyedC0ToC3AndCancelClosesIt()
    {
        RulesFixture.Fresh();
        RulesFixture.Db();
        bool logged = false;
        SingletonClass<PlayfabController>.Instance.Login(() => logged = true);
        EngineLoop.Run(0.1f);
        Assert.True(logged);
        DataManager.SetUserTrophy(230);
        DataManager.SetHeroSelected(5);
        PvPGameConfig.PvP_current_gameMode.GameModeName = "Bounty";
        PvPGameConfig.PvP_current_gameMode.MaxPlayer = 6;
        PvPGameConfig.PvP_current_gameMode.GameMode = PvPManager.PvPGameMode.PLAY_SOLO;
        PvPGameConfig.PvP_current_gameMode.AllowPlayer = true;

        var go = new GameObject("Lobby");
        PhotonView view = go.AddComponent<PhotonView>();
        PhotonLobbyEzController lobby = go.AddComponent<PhotonLobbyEzController>();
        int failed = 0, joined = 0;
        lobby.CallBack_OnPhotonRandomJoinFailed = () => failed++;
        lobby.CallBack_OnJoinedRoom = () => joined++;
        lobby.Init(view);
        lobby.Action_ConnectPT();
        EngineLoop.Frame();
        lobby.Action_Matching_Start();
        EngineLoop.Run(0.2f);

        // Two searches (with and without the trophy window) find nothing, then a room is made.
        Assert.Equal(2, failed);
        Assert.Equal(1, joined);
        Room room = PhotonNetwork.room;
        Assert.NotNull(room);
        Assert.Equal(6, room.MaxPlayers);
        Assert.Equal("Bounty", room.CustomProperties["C0"]);
        Assert.Equal(230, room.CustomProperties["C1"]);
        Assert.Equal(DataManager.UserPlayfabID, room.CustomProperties["C2"]);
        Assert.Equal("OPEN", room.CustomProperties["C3"]);
        Assert.True(lobby.CanStartMatch);
        OnlinePlayerProperties me = PvPGameConfig.PlayerProperties_Me;
        Assert.Equal(PlayerOnlineStatus.ReadyToPlay, me.status);
        Assert.Equal(5, me.infor.SelectCharacter);
        Assert.Equal(5, me.infor.idWeapon);
        Assert.Equal(230, me.infor.UserTrophy);

        lobby.Action_Matching_Cancel();
        Assert.Equal("CLOSE", room.CustomProperties["C3"]);
        Assert.False(room.IsOpen);
        Assert.Null(PhotonNetwork.room);
        Assert.False(lobby.CanStartMatch);
    }
}
