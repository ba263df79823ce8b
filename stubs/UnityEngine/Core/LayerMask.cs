// Stand-in for the game engine's LayerMask (written from the callers). Layer names come from
// Player.LayerNames (the engine's built-in names; the program adds its own).
namespace UnityEngine
{
    public struct LayerMask
    {
        private int m_Mask;

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.m_Mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }

        public static string LayerToName(int layer)
        {
            if (layer < 0 || layer >= Player.LayerNames.Length)
            {
                return string.Empty;
            }
            return Player.LayerNames[layer] ?? string.Empty;
        }

        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < Player.LayerNames.Length; i++)
            {
                if (Player.LayerNames[i] == layerName)
                {
                    return i;
                }
            }
            return -1;
        }

    }
}
