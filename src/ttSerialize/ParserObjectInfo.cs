namespace ttSerialize
{
    // Parse state that an ISerializer hands from beginParse to endParse.
    class ParserObjectInfo
    {
    }
}
