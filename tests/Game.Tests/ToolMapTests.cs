/*
 * Tests the map converter: converting the arena's .tmj source must give the same MapData as the
 * map shipped in Resources, compared as JsonUtility text so every serialized field counts, and a
 * fractional object coordinate must come out cut to a whole number.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class ToolMapTests
{
    /// <summary>
    /// The source is read from the test output folder, so it must be copied there with the build.
    /// </summary>
    static readonly string Source = Path.Combine(AppContext.BaseDirectory, "Resources", "Maps", "PvP_Map1.tmj");

    [Fact]
    public void ConvertOfTheArenaSourceGivesTheShippedMap()
    {
        string data = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Game.Start(data);
        string output = Path.Combine(data, "map.txt");
        Commands.Run("call ConvertMapToFile.Convert PvP_Map1 @" + Source + " " + output);
        MapData made = ConvertMapToFile.Revert(output);
        MapData shipped = ConvertMapToFile.GetDataFromJson(Resources.Load<TextAsset>("Maps/PvP_Map1").text);
        Assert.Equal(JsonUtility.ToJson(shipped), JsonUtility.ToJson(made));
        Assert.Equal(6, made.listSpawnPos.Count);
        Assert.Equal(4, made.listCollider.Count);
    }

    [Fact]
    public void FractionalObjectCoordinatesAreCutToWholePixels()
    {
        string data = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(data);
        string tmj = Path.Combine(data, "map.tmj"), output = Path.Combine(data, "map.txt");
        // Replace changes every occurrence of this exact text to 132.75; Player1 still comes back
        // at x 132, so the fraction is dropped rather than rounded up to 133.
        File.WriteAllText(tmj, File.ReadAllText(Source).Replace("\"x\": 132,", "\"x\": 132.75,"));
        ConvertMapToFile.Convert("PvP_Map1", File.ReadAllText(tmj), output);
        MapObjects player1 = ConvertMapToFile.Revert(output).listSpawnPos[0];
        Assert.Equal("Player1", player1.name);
        Assert.Equal(new Vector2(132, 396), player1.pos);
    }
}
