namespace Egg.Wire.ErrorCode
{
    /// <summary>
    /// The transport server's refusals. Numbers are implicit: add new members at the end.
    /// </summary>
    public enum TransportErrorCode
    {
        ActionNotValidForTask
    }
}
