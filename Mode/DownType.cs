/*
 * Declares a four-value enum whose members take default values zero through three.
 */
namespace Mode
{
    public enum DownType
    {
        Flv,
        Mp4,
        Mp3,
        Xml
    }
}
