/// <summary>
/// Table type for DbMachineChartHighScore records, adding nothing to DbTable.
/// </summary>
public class DbMachineChartHighScoreTable : DbTable<DbMachineChartHighScoreTable, DbMachineChartHighScore>
{
}
