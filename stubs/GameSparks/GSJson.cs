// Stand-in for the GameSparks SDK's JSON helpers (the game's backend server, not rebuilt): object to JSON text.
using System.Text.Encodings.Web;
using System.Text.Json;

namespace GameSparks.Core
{
    public static class GSJson
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static string To(object value)
        {
            return JsonSerializer.Serialize(value, options);
        }
    }

    public class GSData
    {
        public string JSON;
    }
}
