/// <summary>
/// Holds three integer counters: invitecnt, ticket and possiblecnt.
/// </summary>
public class InviteInfo
{
    public int invitecnt;
    public int ticket;
    public int possiblecnt;
}
