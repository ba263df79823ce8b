/*
 * Supplies the IInstruction player used for instruction and tutorial audio.
 */
namespace Imagine.Mercury
{
    public interface IInstructionFactory
    {
        IInstruction GetInstructionPlayer();
    }
}
