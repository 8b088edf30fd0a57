/// <summary>
/// Record named "DbUserAccountActivity" and "user_account_activity" with no values of its own, so
/// Update only delegates to the base.
/// </summary>
public class DbUserAccountActivity : DbRecord<DbUserAccountActivity>
{
    public DbUserAccountActivity() : base("DbUserAccountActivity", "user_account_activity")
    {
    }

    public override void Update(DbUserAccountActivity src)
    {
        base.Update(src);
    }
}
