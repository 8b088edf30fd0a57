/*
 * Table type for DbKeystring records, adding nothing to DbTable.
 */
using UnityEngine;


public class DbKeystringTable : DbTable<DbKeystringTable, DbKeystring>
{
}
