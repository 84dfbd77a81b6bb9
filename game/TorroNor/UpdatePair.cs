/*
 * Pairs a TreeItem with a reflected MethodInfo; it only stores the two references given to the
 * constructor.
 */
using System.Reflection;
namespace TorroNor
{
    public class UpdatePair 
    {
        public TreeItem itemToUpdate;
        public MethodInfo methodToCall;

        public UpdatePair(TreeItem itemToUpdate, MethodInfo methodToCall)
        {
            this.itemToUpdate = itemToUpdate;
            this.methodToCall = methodToCall;
        }
    }
}
