using Egg.Forms.Shared.Plugins;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace CynoRex.Core.Plugins
{
    /// <summary>
    /// Preferences kept in Xamarin.Forms' Application.Properties, which the platform stores on the
    /// device. Values are whole objects, so each is kept as its JSON text.
    /// </summary>
    public class FormsPreferences : IPreferences
    {
        public void Save(string key, object val)
        {
            Application.Current.Properties[key] = JsonConvert.SerializeObject(val);
            Application.Current.SavePropertiesAsync();
        }

        public T Get<T>(string key) =>
            Application.Current.Properties.TryGetValue(key, out var json) && json is string text
                ? JsonConvert.DeserializeObject<T>(text)
                : default;
    }
}
