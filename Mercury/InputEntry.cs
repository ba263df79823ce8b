/*
 * Holds one input sample: a position, a pressed flag and a time.
 */
namespace Imagine.Mercury
{
    public struct InputEntry
    {
        public float PositionX;
        public float PositionY;
        public bool Pressed;
        public float Time;

        public override string ToString()
        {
            // Formats as time, then position and flag, e.g. "1.5: 10, 20, True".
            return string.Empty + Time + ": " + PositionX + ", " + PositionY + ", " + Pressed;
        }
    }
}
