using TorroNor;

/// <summary>
/// Tree item holding the apparel items in a jagged array.
/// </summary>
public class ApparelFacade : TreeItem
{
	/// <summary>
	/// Apparel items - are stored here
	/// </summary>
	private ApparelItem[][] apparelItems;
}
