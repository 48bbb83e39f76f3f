/// <summary>
/// A member of a guild as the server keeps it, with the pet it fights with. A place in the guild with
/// nobody in it has the position None.
/// </summary>
public class GuildMember
{
    // The chat shows the name of position 0 (the leader) in its own colour.
    public enum POSITION_TYPE
    {
        Leader,
        InterimLeader,
        Member,
        None
    }

    public string m_memberId;
    public string m_memberName;
    public POSITION_TYPE m_positionType = POSITION_TYPE.None;
    public int m_petSkinId = 1;
    public long m_petDamage;

    public int PetSkinId
    {
        get { return m_petSkinId; }
    }
}
