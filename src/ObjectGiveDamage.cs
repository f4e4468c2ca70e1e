/*
 * Base for anything that deals damage. It holds the damage type, flag, speed, amount and owner,
 * caches the Rigidbody2D, and announces enable and disable through shared singleton event objects.
 */
using UnityEngine;

public abstract class ObjectGiveDamage : MonoBehaviour
{
    private Rigidbody2D _body;
    public GIVE_DAMAGE_TYPE typeGiveDamage;
    public bool canGiveDamage;
    public float speed;
    public float damage;
    public CharacterMainController targetCharacter;

    public Rigidbody2D Body
    {
        get
        {
            if (_body == null)
            {
                _body = GetComponent<Rigidbody2D>();
            }
            return _body;
        }
    }

    /// <summary>
    /// The damage flag is forced off when the owner is null or is not a real player, whatever
    /// canGiveDamage says.
    /// </summary>
    public virtual void InitData(GIVE_DAMAGE_TYPE type, bool canGiveDamage, float speed, float damage, CharacterMainController parent)
    {
        typeGiveDamage = type;
        this.canGiveDamage = canGiveDamage;
        this.speed = speed;
        this.damage = damage;
        targetCharacter = parent;

        if (parent == null)
        {
            this.canGiveDamage = false;
        }

        if(parent != null && !parent.isRealPlayer)
        {
            this.canGiveDamage = false;
        }
    }

    public abstract void InitObjectGiveDamage();

    private void OnEnable()
    {
        // The shared event instance is refilled with this object before each raise.
        GameEvent.ObjectGiveDamageEnableEvent.Instance.objectDamage = this;
        GameUtils.RaiseMessage(GameEvent.ObjectGiveDamageEnableEvent.Instance);
    }

    private void OnDisable()
    {
        GameEvent.ObjectGiveDamageDisableEvent.Instance.objectDamage = this;
        GameUtils.RaiseMessage(GameEvent.ObjectGiveDamageDisableEvent.Instance);
    }
}
