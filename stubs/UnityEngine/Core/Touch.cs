// Stand-in for the game engine's touch and accelerometer values (written from the callers).
namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    /// <summary>
    /// Unity's Touch also carries rawPosition, pressure, radius, type, altitudeAngle and
    /// azimuthAngle; this stub keeps only these six values.
    /// </summary>
    public struct Touch
    {
        internal int m_FingerId;
        internal Vector2 m_Position;
        internal Vector2 m_PositionDelta;
        internal float m_TimeDelta;
        internal int m_TapCount;
        internal TouchPhase m_Phase;

        public int fingerId
        {
            get { return m_FingerId; }
            set { m_FingerId = value; }
        }

        public Vector2 position
        {
            get { return m_Position; }
            set { m_Position = value; }
        }

        public Vector2 deltaPosition
        {
            get { return m_PositionDelta; }
            set { m_PositionDelta = value; }
        }

        public float deltaTime
        {
            get { return m_TimeDelta; }
            set { m_TimeDelta = value; }
        }

        public int tapCount
        {
            get { return m_TapCount; }
            set { m_TapCount = value; }
        }

        public TouchPhase phase
        {
            get { return m_Phase; }
            set { m_Phase = value; }
        }
    }

    /// <summary>No accelerometer headless: there are never any of these.</summary>
    public struct AccelerationEvent
    {
    }
}
