/*
 * Holds the prefab name and a main and detail color for both a cart and its rider, all set
 * together by the constructor. Every property stays publicly writable afterwards, and nothing
 * checks the values passed in.
 */
using QuaviTix;

namespace Imagine.Mercury
{
    public class MazelCoasterCharacterData
    {
        public MazelCoasterCharacterData(string cartPrefabName, Color cartMainColor, Color cartDetailColor, string mazelPrefabName, Color mazelMainColor, Color mazelDetailColor)
        {
            CartPrefabName = cartPrefabName;
            CartMainColor = cartMainColor;
            CartDetailColor = cartDetailColor;
            MazelPrefabName = mazelPrefabName;
            MazelMainColor = mazelMainColor;
            MazelDetailColor = mazelDetailColor;
        }
        public string CartPrefabName { get; set; }
        public Color CartMainColor { get; set; }
        public Color CartDetailColor { get; set; }
        public string MazelPrefabName { get; set; }
        public Color MazelMainColor { get; set; }
        public Color MazelDetailColor { get; set; }
    }
}
