using System.Linq;
using UnityEngine;
using Xunit;

public class SaveBytesTests
{
    [Fact]
    public void SavedBytesComeBackFromSeveralParts()
    {
        PlayerPrefs.DeleteAll();
        SaveAndLoadByteArray store = new GameObject("Store").AddComponent<SaveAndLoadByteArray>();
        byte[] bytes = Enumerable.Range(0, 40000).Select(i => (byte)(i * 7)).ToArray();

        store.SaveByte(bytes, "vehicle");

        Assert.True(PlayerPrefs.GetInt("vehiclesize") > 1);
        Assert.Equal(bytes, store.LoadBytes("vehicle"));
    }
}
