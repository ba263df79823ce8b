/// <summary>
/// Defines a machine that can read configuration from some source.
/// </summary>
public interface IConfigReader
{
    /// <summary>
    /// Whether the config reader has loaded some config.
    /// </summary>
    /// <returns>True if the reader has some configuration to provide.</returns>
    bool HasConfig();

    /// <summary>
    /// The config as a serialized JSON object.
    /// </summary>
    /// <returns>Serialized config.</returns>
    string GetConfigJson();

    /// <summary>
    /// Whether the reader had some problem reading the config source.
    /// </summary>
    /// <returns>True if the reader has an error.</returns>
    bool HasError();

    /// <summary>
    /// The error that the reader experienced.
    /// </summary>
    /// <returns>A string with information about what failed.</returns>
    string GetError();
}
