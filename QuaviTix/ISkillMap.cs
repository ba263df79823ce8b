/*
 * Maps a skill name to its integer id through GetId.
 */
namespace QuaviTix
{
    public interface ISkillMap
    {
        int GetId(string name);
    }
}
