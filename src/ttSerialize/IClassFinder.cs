/*
 * Resolves a class name to its runtime Type.
 */
using System;

namespace ttSerialize {
    interface IClassFinder {
        Type classByName ( string className );
    }
}
