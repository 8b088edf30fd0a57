/// <summary>
/// The subscription offer the server names in its marketplace offers, by its store product id.
/// </summary>
public class SubcriptionOffer
{
	public string ProductId { get; private set; }

	public SubcriptionOffer(string xmlContent)
	{
		ProductId = xmlContent;
	}
}
