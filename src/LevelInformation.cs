/// <summary>
/// Pairs a level's numeric Id with its Type. PlayerInformation saves each pair as an
/// "Id&lt;:&gt;Type!" entry.
/// </summary>
public class LevelInformation
{
    public int Id
    {
        get;
        set;
    }

    public int Type
    {
        get;
        set;
    }
}
