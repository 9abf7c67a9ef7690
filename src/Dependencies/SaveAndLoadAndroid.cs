/*
 * Persists one string per file name in private SharedPreferences. The filename chooses the
 * preferences file, and every value is stored under the same fixed key, so saving again to the
 * same name overwrites the previous text.
 */
using IxdeFen.Utils.Dependencies;
using Xamarin.Forms;
using Android.Content;
using IxdeFen.Utils.Types;

[assembly: Xamarin.Forms.Dependency(typeof(IxdeFen.Droid.Dependencies.SaveAndLoadAndroid))]
namespace IxdeFen.Droid.Dependencies
{
    public class SaveAndLoadAndroid : ISaveAndLoad
    {
        public void SaveText(string filename, string text)
        {
            ISharedPreferencesEditor editor = Forms.Context.GetSharedPreferences(filename, FileCreationMode.Private).Edit();
            editor.PutString("RAUNTKEY", text);
            // Apply writes to disk asynchronously, but the in-memory value is visible to LoadText
            // immediately.
            editor.Apply();
        }

        public string LoadText(string filename)
        {
            string value = Forms.Context.GetSharedPreferences(filename, FileCreationMode.Private).GetString("RAUNTKEY", null);
            // A file name that has never been saved yields an empty string rather than null.
            if (value == null)
            {
                return "";
            }
            return value;
        }
    }
}
