/// <summary>
/// Declares a marketplace state that adds no behaviour beyond what State provides.
/// </summary>
public class Marketplace_Inactive : 
 global::State<global::Marketplace_Inactive>
{
}
