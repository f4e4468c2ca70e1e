using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartTests
{
    [Fact]
    public void StartOpensTheLoadingScreen()
    {
        string data = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Game.Start(data);
        Assert.Equal("LoadingScreen", SceneManager.GetActiveScene().name);
    }
}
