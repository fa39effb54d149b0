/*
 * Loads each of the five scenes in turn and runs it for ten simulated seconds, requiring no errors
 * and listing any that occur in the failure message.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    [InlineData(2)]
    [InlineData(3)]
    [InlineData(4)]
    public void EachSceneRunsWithoutErrors(int scene)
    {
        Play.Scene(scene);
        Play.Run(10f);
        Assert.True(Engine.errors.Count == 0, string.Join("\n", Engine.errors));
    }
}
