namespace Egg.Forms.Shared.Plugins
{
    /// <summary>
    /// Implement this interface to write log messages.
    /// </summary>
    public interface ILogger
    {
        /// <summary>
        /// Called when the library or framework has a debug message to write.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="args">The arguments.</param>
        void Debug(string format, params object[] args);

        /// <summary>
        /// Called when the library or framework has an information message to write.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="args">The arguments.</param>
        void Info(string format, params object[] args);

        /// <summary>
        /// Called when the library or framework has a warning message to write.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="args">The arguments.</param>
        void Warn(string format, params object[] args);

        /// <summary>
        /// Called when the library or framework has an error message to write.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <param name="args">The arguments.</param>
        void Error(string format, params object[] args);
    }
}
