/// <summary>
/// Declares the DbTermsOfService table by passing itself and its record type to DbTable.
/// </summary>
public class DbTermsOfServiceTable : DbTable<DbTermsOfServiceTable, DbTermsOfService>
{
    public DbTermsOfServiceTable() {}
}
