namespace Imagine.Interface.Framework
{
    /// <summary>
    /// An instruction on a book page to find a target word.
    /// </summary>
    public class FindWordInstructionData
    {
    }
}
