/*
 * Drives the TestingDataCreator component through the command console on a new temporary save
 * folder: add it, set gold and user level, apply, then clear, checking the saved values after
 * applying and after clearing.
 */
using System.IO;
using Xunit;

public class ToolEditorTests
{
    [Fact]
    public void AddedTestingDataCreatorSeedsAndClearsTheSaveData()
    {
        string data = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Game.Start(data);
        foreach (string line in new[] { "add TestingDataCreator", "call TestingDataCreator.gold 750",
            "call TestingDataCreator.userLevel 4", "call TestingDataCreator.ApplyData" })
        {
            Commands.Run(line);
        }
        Assert.Equal(750, DataManager.GetGold());
        Assert.Equal(4, DataManager.GetUserLevel());
        Commands.Run("call TestingDataCreator.ClearData");
        Assert.Equal(0, DataManager.GetGold());
    }
}
