/*
 * Severity names, written as the prefix of each log line.
 */
namespace Log
{
    public enum EventSeverity
    {
        None = 0x00,
        Error = 0x01,
        Exception = 0x02,
        Warning = 0x03,
        Informational = 0x04,
        Debug = 0x05
    }
}
