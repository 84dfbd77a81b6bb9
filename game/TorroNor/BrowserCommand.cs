/*
 * A TreeItem subclass that adds only a public parameterless constructor.
 */
namespace TorroNor
{
    public class BrowserCommand : TreeItem
    {
        public BrowserCommand() 
        {
        }
    }
}
