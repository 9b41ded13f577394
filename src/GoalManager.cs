/// <summary>
/// The goal counters; saved by Savegame field by field.
/// </summary>
public class GoalManager
{
    public int NumCompletedBoards = 0;
    public int NumCompletedDailyExclusivesInRow = 0;
}
