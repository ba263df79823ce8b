/*
 * Biome settings for Note This, from city to space.
 */
namespace Imagine.Activities.NoteThis {
    public enum Biome {
        City,
        Desert,
        Forest,
        Ocean,
        Savana,
        School,
        Snow,
        Space,
    }
}
