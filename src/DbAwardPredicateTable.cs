/// <summary>
/// Table of award predicate records, typed on itself and on DbAwardPredicate.
/// </summary>
public class DbAwardPredicateTable : DbTable<DbAwardPredicateTable, DbAwardPredicate>
{
    public DbAwardPredicateTable() {}
}
