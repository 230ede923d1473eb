/*
 * The tabtoy deserialize callback takes an instance and a DataReader; log levels follow.
 */
namespace tabtoy
{
    public delegate void DeserializeHandler<T>(T ins, DataReader reader);

    public enum LogLevel
    {
        Debug,
        Info,
        Warnning,
        Error
    }
}
