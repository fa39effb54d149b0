/*
 * These tests check SaveAndLoadByteArray. SaveByte splits a large array over several numbered
 * PlayerPrefs strings and records the number of parts under key + "size". LoadBytes reads those
 * parts back into the same bytes. ByteArrayToHex and StringToByteArray convert in both directions.
 */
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
        // 40000 bytes following a repeating pattern, large enough to need more than one part.
        byte[] bytes = Enumerable.Range(0, 40000).Select(i => (byte)(i * 7)).ToArray();

        store.SaveByte(bytes, "vehicle");

        int parts = PlayerPrefs.GetInt("vehiclesize");
        Assert.True(parts > 1);
        // Every part but the last is exactly 200000 characters long, and the last holds the rest.
        Assert.Equal(200000, PlayerPrefs.GetString("vehicle0").Length);
        Assert.True(PlayerPrefs.GetString("vehicle" + (parts - 1)).Length <= 200000);
        Assert.Equal(bytes, store.LoadBytes("vehicle"));
    }
}

public class HexTests
{
    [Fact]
    public void HexBothWays()
    {
        SaveAndLoadByteArray store = new GameObject("Store").AddComponent<SaveAndLoadByteArray>();
        // Each byte becomes two uppercase hex digits, so 0x0A and 0xFF give "0AFF".
        Assert.Equal("0AFF", store.ByteArrayToHex(new byte[] { 0x0A, 0xFF }));
        Assert.Equal(new byte[] { 10, 255 }, store.StringToByteArray("0AFF"));
    }
}
