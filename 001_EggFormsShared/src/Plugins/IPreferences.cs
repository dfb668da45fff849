namespace Egg.Forms.Shared.Plugins
{
    /// <summary>
    /// Provides access to get and set local preference and values.
    /// </summary>
    public interface IPreferences
    {
        /// <summary>
        /// Set a local preference with the given key.
        /// </summary>
        /// <param name="key">Key value.</param>
        /// <param name="val">Value to save to preferences.</param>
        void Save(string key, object val);

        /// <summary>
        /// Retrieve a preference value with the given key.
        /// </summary>
        /// <typeparam name="T">Type of preference value to retreive.</typeparam>
        /// <param name="key">Preference key value.</param>
        /// <returns>The stored preference value, otherwise the default value is returned.</returns>
        T Get<T>(string key);
    }
}
