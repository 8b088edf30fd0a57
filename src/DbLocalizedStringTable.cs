/*
 * Table type for DbLocalizedString records, adding nothing to DbTable.
 */
using UnityEngine;


public class DbLocalizedStringTable : DbTable<DbLocalizedStringTable, DbLocalizedString>
{
}
