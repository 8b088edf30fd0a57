/// <summary>
/// Team record named "Team" and "team" that registers its name, defaulting to empty, and its
/// creator's user id, defaulting to -1, through AddValue; the properties read and write those
/// wrapped values directly.
/// </summary>
public class DbTeam : DbRecord<DbTeam>
{
	protected DbInt createdByUserId = new DbInt(-1, "CreatedByUserId", "created_by_user_id", true, true, false, false, false);
	protected DbString name = new DbString(string.Empty, "Name", "name", true, true, false);

    public DbTeam() : base("Team", "team")
    {
        AddValue(name);
        AddValue(createdByUserId);
    }

    public string Name
    {
        get { return name.value; }
        set { name.value = value; }
    }
	
	public int CreatedByUserId
	{
		get { return createdByUserId.value; }
		set { createdByUserId.value = value; }
	}
}
