namespace ttSerialize
{
    /// <summary>
    /// Parse state that an ISerializer hands from beginParse to endParse.
    /// </summary>
    class ParserObjectInfo
    {
    }
}
