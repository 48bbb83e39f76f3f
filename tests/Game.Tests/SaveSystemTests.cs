using Xunit;

public class SaveSystemTests : GameTest
{
    class Counter : ISaveGameDataHandler
    {
        public int m_count = -1;
        public int m_loadedVersion;
        public void LoadDefaultData() { m_count = 0; }
        public string GetSaveGameData() { return m_count.ToString(); }
        public void LoadSaveGameData(int version, string data) { m_loadedVersion = version; m_count = int.Parse(data); }
    }

    [Fact]
    public void ASaveWrittenInOneStartIsReadInTheNext()
    {
        SaveSystem.LoadSaveFile();
        Counter first = new Counter();
        SaveSystem.RegisterSaveKey("COUNTER", first);
        Assert.Equal(0, first.m_count);
        first.m_count = 7;
        SaveSystem.IsSaveEnabled = false;
        SaveSystem.SaveGame();
        SaveSystem.IsSaveEnabled = true;
        SaveSystem.SaveGame();

        SaveSystem.LoadSaveFile();
        Counter second = new Counter();
        SaveSystem.RegisterSaveKey("COUNTER", second);
        Assert.Equal(7, second.m_count);
        Assert.Equal((int)VersionData.CURRENT, second.m_loadedVersion);
    }
}
