/// <summary>
/// Row item for one Award, holding title, description, awarded date and online-only labels.
/// </summary>
public class LstAwardItm : ItemList<Award, LstAwardItm>.Item
{
    public Label2 LblTitle = null;

    public Label2 LblDescription = null;

    public Label2 LblAwardedDate = null;

    public Label2 LblOnlineOnly = null;
}
