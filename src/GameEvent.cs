/*
 * Groups event payload classes inside the GameEvent and GameEvent.PvPEvent containers. Each
 * payload class derives from SingletonClass parameterized with itself. Its public fields hold the
 * data for one occurrence of the event, such as the damage source, the item and player in a touch,
 * or the winning and losing sides at game end.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameEvent
{
    /// <summary>
    /// Has no fields, so the event type alone is the message.
    /// </summary>
    public class SetMainCharacterEvent : SingletonClass<SetMainCharacterEvent>
    {
    }

    /// <summary>
    /// Names the ObjectGiveDamage that caused the hit, not the character that was hurt.
    /// </summary>
    public class CharacterTakeDamageEvent : SingletonClass<CharacterTakeDamageEvent>
    {
        public ObjectGiveDamage objectDamage;
    }

    /// <summary>
    /// The enable and disable events carry the same single field, so listeners tell them apart only
    /// by type.
    /// </summary>
    public class ObjectGiveDamageEnableEvent : SingletonClass<ObjectGiveDamageEnableEvent>
    {
        public ObjectGiveDamage objectDamage;
    }

    public class ObjectGiveDamageDisableEvent : SingletonClass<ObjectGiveDamageDisableEvent>
    {
        public ObjectGiveDamage objectDamage;
    }

    public class ItemTouchPlayer : SingletonClass<ItemTouchPlayer>
    {
        public CharacterMainController player;
        public ItemInterface item;
    }

    /// <summary>
    /// Offers both a text slot and a number slot for the changed value, next to the item it belongs
    /// to.
    /// </summary>
    public class ItemChangeValue : SingletonClass<ItemChangeValue>
    {
        public ItemInterface item;
        public string stringValue;
        public int numberValue;
    }

    /// <summary>
    /// Has no members of its own and only nests the PvP event types.
    /// </summary>
    public class PvPEvent
    {
        /// <summary>
        /// Gives the winners and losers both as character lists and as team IDs.
        /// </summary>
        public class EndGame : SingletonClass<EndGame>
        {
            public List<CharacterMainController> team_win;
            public List<CharacterMainController> team_lose;
            public int teamID_win;
            public int teamID_lose;
        }

        /// <summary>
        /// Carries the victim, the killer and a score in one payload.
        /// </summary>
        public class CharacterDie : SingletonClass<CharacterDie>
        {
            public CharacterMainController character;
            public CharacterMainController killer;
            public int score;
        }

        public class CharacterSpawn : SingletonClass<CharacterSpawn>
        {
            public CharacterMainController character;
        }

        /// <summary>
        /// Pairs the character that took a rune with that rune.
        /// </summary>
        public class ItemRuneUpdateTaker : SingletonClass<ItemRuneUpdateTaker>
        {
            public CharacterMainController character;
            public ItemRune itemRune;
        }

        public class GameAIChangeProcess : SingletonClass<GameAIChangeProcess>
        {
            public CharacterMainController character;
        }

        /// <summary>
        /// This and the other empty classes below carry no data.
        /// </summary>
        public class StartGame : SingletonClass<StartGame>
        { }

        public class RuneAppear : SingletonClass<RuneAppear>
        {
            public ItemRune Rune;
        };

        public class RuneDisappear : SingletonClass<RuneDisappear>
        {
            public ItemRune Rune;
        }

        public class AbilityAvailable : SingletonClass<AbilityAvailable>
        { }

        public class AbilityUsing : SingletonClass<AbilityUsing>
        { }

        public class GameEndingSoon : SingletonClass<GameEndingSoon>
        { }

    }
}
