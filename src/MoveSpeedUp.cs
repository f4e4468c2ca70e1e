/*
 * Passive that passes value / 100 from the level data to the move controller's base speed.
 */
using UnityEngine;

public class MoveSpeedUp : BasePassive
{
    public CharacterMoveController moveController;

    public override void InitPassiveLevel(int level)
    {
        passiveData = passiveStat.GetPassiveData(level - 1);
        moveController = characterMainController.MoveController;
        moveController.ChangeBaseSpeedValue(passiveData.value / 100);
    }
}
