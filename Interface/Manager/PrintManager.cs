
namespace Imagine.Interface.Manager
{
    /// <summary>
    /// Prints an activity's worksheet. There is no printer in this build, so a print job is
    /// dropped and the activity carries on as after a print.
    /// </summary>
    public class PrintManager : IPrintManager
    {
        public void GenerateAndPrint(Imagine.Activities.Activity activity)
        {
        }
    }
}
