/*
 * beginParse creates parse info from an element's name and attributes with a class finder, and
 * endParse finishes it with the element body.
 */
using System.Collections;
using System.Collections.Generic;

using System;

namespace ttSerialize {
    interface ISerializer {
        Type getItemClass ( ParserObjectInfo info );

        ParserObjectInfo beginParse ( string localName, IList<Attribute> attributes, IClassFinder classFinder );
        void endParse ( string elemBody, ParserObjectInfo info );
    }
}
