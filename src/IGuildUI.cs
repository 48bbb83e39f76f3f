/// <summary>
/// A page of the guild screen (GuildMainUI): set up once, then opened and closed as the player moves
/// between the pages.
/// </summary>
public interface IGuildUI
{
    void Init();

    void Open();

    void Close();
}
