namespace WelvoLio
{
    /// <summary>
    /// JSend envelope status; written in lower case by the responses' StringEnumConverter.
    /// </summary>
    public enum Apistatus
    {
        success,
        fail,
        error
    }
}
