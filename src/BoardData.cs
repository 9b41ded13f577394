/// <summary>
/// One board of the board lists: its layout resource and the stars earned on it.
/// </summary>
public class BoardData
{
    public string BoardFile;
    public int Group;
    public int Number;
    public bool[] CompletedStars = new bool[3];

    public int NumStars
    {
        get { return (CompletedStars[0] ? 1 : 0) + (CompletedStars[1] ? 1 : 0) + (CompletedStars[2] ? 1 : 0); }
    }
}
