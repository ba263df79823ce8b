/*
 * Book kinds: decodable, readable, electronic, or Invalid when none applies.
 */
namespace Imagine.Activities.Book {
    public enum BookType {
        Decodable,
        Readable,
        Invalid,
        ElectronicBook
    }
}
