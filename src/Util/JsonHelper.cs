using SimpleJson;

namespace Util
{
    /// <summary>
    /// Moves data between the JSONObject tree, SimpleJson objects and the game's own classes (public
    /// fields and properties by name), by way of the JSON text.
    /// </summary>
    public static class JsonHelper
    {
        /// <summary>A node that is not an object (e.g. the older teams array) fails the cast, as a failed parse.</summary>
        public static JsonObject JSONObjectToJsonObject(JSONObject inJson)
        {
            return inJson == null ? null : (JsonObject)SimpleJson.SimpleJson.DeserializeObject(inJson.ToString());
        }

        /// <summary>A missing node gives the type's default.</summary>
        public static T JSONObjectToObject<T>(JSONObject inJson)
        {
            return inJson == null ? default(T) : SimpleJson.SimpleJson.DeserializeObject<T>(inJson.ToString());
        }

        public static JSONObject ObjectToJSONObject<T>(T inObject)
        {
            return new JSONObject(SimpleJson.SimpleJson.SerializeObject(inObject));
        }
    }
}
