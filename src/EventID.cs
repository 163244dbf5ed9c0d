/// <summary>
/// Integer event IDs, starting at 10000, used as keys with EventMgr, as Palette does for
/// RETURNBTNCALL.
/// </summary>
public class EventID
{
    public static readonly int CREATEMODEL = 10000;
    public static readonly int SHOTCOMPLETE = 10001;
    public static readonly int SETDEFUALT = 10002;
    public static readonly int SAVEUSERDATA = 10003;
    public static readonly int BACKTOMENU = 10004;
    public static readonly int RETURNBTNCALL = 10005;
}
