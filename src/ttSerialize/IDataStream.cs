/*
 * Stream contract for nested serialized data, with named class and array scopes opened by push
 * calls and closed by pop, counts of values and nodes, and typed reads of primitives and strings.
 */
using UnityEngine;


namespace ttSerialize {
    interface IDataStream {
        bool        isReading ();
        string      getNodeName ();

        void        pushClass ( string name );
        void        pushArray ( string name );

        void        pop ( string name );

        int         getValueCount ();
        int         getNodeCount ();

        int         readInt ();
        byte        readByte ();
        float       readFloat ();
        double      readDouble ();
        short       readShort ();
        long        readLong ();

        bool        readBoolean ();

        string      readString ();
    }
}
