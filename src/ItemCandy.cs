using UnityEngine;

/// <summary>
/// Candy pickup: a character of this client that touches it picks it up (ItemTouchPlayer) and the
/// candy goes back to the pool.
/// </summary>
public class ItemCandy : ItemInterface
{
    private void Awake()
    {
        itemType = ItemType.CANDY;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        CharacterMainController player = collision.GetComponent<CharacterMainController>();
        if (player == null || !player.OnlineController.IsMine)
            return;
        GameEvent.ItemTouchPlayer.Instance.player = player;
        GameEvent.ItemTouchPlayer.Instance.item = this;
        GameUtils.RaiseMessage(GameEvent.ItemTouchPlayer.Instance);
        SimplePool.Despawn(gameObject);
    }
}
