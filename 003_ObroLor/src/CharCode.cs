/*
 * Declares an enum of eight character code names, numbered zero through seven by declaration
 * order.
 */
namespace ObroLor
{
    enum CharCode
    {
        ASCII,
        BINARY,
        EUC,
        JIS,
        SJIS,
        UTF16BE,
        UTF16LE,
        UTF8N
    }
}
