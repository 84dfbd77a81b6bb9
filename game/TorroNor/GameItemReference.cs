namespace TorroNor
{
	/// <summary>
	/// The tree entry of a scene item: events it receives go on to its GameItem.
	/// </summary>
	public class GameItemReference : TreeItem
	{
		public override void receiveEvent(TreeItem evt)
		{
			Value.GameItem.receiveEvent(evt);
		}
	}
}
