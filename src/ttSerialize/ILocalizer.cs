/*
 * Maps a string to its localized form.
 */
namespace ttSerialize {
    interface ILocalizer {
        string localize ( string str );
    }
}
