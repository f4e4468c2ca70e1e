/*
 * Chooses the player's next chest and saves it into the chest list when fewer than five are held.
 * At user level 4 or more, a rare chest can come from a 500-draw window; otherwise the next
 * regular cycle entry is parsed into a CHEST_TYPE and looked up. The out result is -1 when the
 * list is full, else 1.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu (fileName="ChestCycleRegularManager",menuName="ScriptableObject/ScriptableManager/ChestCycleRegularManager")]
public class ChestCycleRegularManager : ScriptableObject {
	public ChestCycleRegular[] chestCycles;

	public ChestCycleRegular GetChestCycleByID(int ID){
		for (int i = 0; i < chestCycles.Length; i++) {
			if (chestCycles [i].ID == ID)
				return chestCycles [i];
		}
		// Returns null when no cycle has that ID.
		return null;
	}


    public ChestProportion GetNextChest(out int result)
    {
        
        GameContext.LoadPlayerChestInfo();
        PlayerChestInfo[] chestArray = GameContext.GetPlayerChestInfo();
        int count = 0;


        result = 0;
        // With five or more chests held, a chest is still chosen and returned, but it is not
        // stored and no counter advances.
        if (chestArray.Length >= 5)
        {
            result = -1;
        }
        int userLevel = DataManager.GetUserLevel();
        int index = DataManager.UserChestIndex;
        index++;
        if (index >= chestCycles.Length)
            index = 0;
        CHEST_TYPE cType = CHEST_TYPE.NONE;
        #region Chest 500


        if (userLevel >= 4 && result != -1)
        {

            // When the counter is 0, positions in 0..499 are drawn for the legendary and super
            // magical chests; the draw whose counter equals a position yields that chest.
            if (DataManager.UserChest500Count == 0)
            {
                DataManager.UserChestLegendary = UnityEngine.Random.Range(0, 500);
                DataManager.UserChestSuperMagical = MzU.RandomExcept(0, 500, DataManager.UserChestLegendary);
            }
            if (DataManager.UserChest500Count == DataManager.UserChestLegendary)
            {
                cType = CHEST_TYPE.LEGENDARY;
            }
            else if (DataManager.UserChest500Count == DataManager.UserChestSuperMagical)
            {
                cType = CHEST_TYPE.SUPERMAGICAL;

            }
            DataManager.UserChest500Count++;
        }

        #endregion
        if (cType == CHEST_TYPE.NONE)
        {
            // The cycle index is saved only for a regular chest, so rare draws leave the cycle
            // position unchanged.
            if (result == 0)
                DataManager.UserChestIndex = index;
            ChestCycleRegular chestCycle = chestCycles[index];
            cType = (CHEST_TYPE)System.Enum.Parse(typeof(CHEST_TYPE), chestCycle.Chest.ToUpper());
        }
        ChestProportion chestType = GameDB.Instance.chestManager.GetChestByType(cType);
      
        if(result == -1)
        
            return chestType;
       
       
        List<PlayerChestInfo> temp = new List<PlayerChestInfo>(chestArray);
        // Finds a slot index from 1 in one pass over the list; with saved indexes 1, 2, 4 in that
        // order it gives 3.
        int startIndex = 1;
        for (int i = 0; i < chestArray.Length; i++)
        {
            if (chestArray[i].index == startIndex)
            {
                startIndex++;
            }
        }
        PlayerChestInfo newChest = new PlayerChestInfo();
        newChest.index = startIndex;
        newChest.id = chestType.ID;
        newChest.isUnlocking = false;
        newChest.timeStartUnlock = DateUtils.TimeNow;
        temp.Add(newChest);
        GameContext.SaveChestInfo(temp.ToArray());
        PlayerPrefs.Save();     
        result = 1;
        return chestType;


    }


}
