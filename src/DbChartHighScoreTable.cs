/// <summary>
/// Table of chart high score records, typed on itself and on DbChartHighScore.
/// </summary>
public class DbChartHighScoreTable : DbTable<DbChartHighScoreTable, DbChartHighScore>
{
    public DbChartHighScoreTable() {}
}
