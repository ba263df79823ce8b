/*
 * Vocabulary word kinds for Word Videos: noun, verb or preposition.
 */
namespace Imagine.Activities.WordVideos {
	public enum VocabType {
		Noun,
		Verb,
		Prep,
	}
}
