
/*
 * Generates printed output for a given activity and prints it.
 */
namespace Imagine.Interface.Manager
{
    public interface IPrintManager
    {
        void GenerateAndPrint(Imagine.Activities.Activity activity);
    }
}
