/// <summary>
/// Table of chart records, typed on itself and on DbChart.
/// </summary>
public class DbChartTable : DbTable<DbChartTable, DbChart>
{
    public DbChartTable() {}
}
