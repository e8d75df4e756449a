/*
 * Saves and reads values of any type as JSON strings in the private Android shared preferences
 * file "Melrotia", one key per value, using Json.NET for both directions.
 */
using Android.Content;
using Newtonsoft.Json;
using System.Text;

namespace AppLibrary.Util
{
    public class PrefUtil
    {
        public static void Save(string key, object value)
        {
            var serializedValue = JsonConvert.SerializeObject(value);

            ISharedPreferencesEditor settings = ixdaNix.App.Application.GetSharedPreferences("Melrotia", FileCreationMode.Private).Edit();
            settings.PutString(key, serializedValue);
            // Apply updates the in-memory preferences at once and writes to disk in the background
            // without reporting failure.
            settings.Apply();
        }

        public static T Get<T>(string key)
        {
            string serializedValue = null;

            var preferences = ixdaNix.App.Application.GetSharedPreferences("Melrotia", FileCreationMode.Private);
            serializedValue = preferences.GetString(key, null);

            // A missing key yields default(T), such as null or 0; a stored JSON null deserializes
            // to the same default.
            if (serializedValue == null)
            {
                return default(T);
            }

            var deserializedValue = JsonConvert.DeserializeObject<T>(serializedValue);
            return deserializedValue;
        }
    }
}
