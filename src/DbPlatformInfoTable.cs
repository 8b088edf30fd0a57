/*
 * Table type for DbPlatformInfo records, adding nothing to DbTable.
 */
using UnityEngine;


public class DbPlatformInfoTable : DbTable<DbPlatformInfoTable, DbPlatformInfo>
{
}
