using SimpleJson;

namespace Util
{
    /// <summary>
    /// Turns the request and response classes of the path-based connections (ZalviMex.NetworkData) into
    /// SimpleJson objects and back, matching JSON keys to public fields and properties by name.
    /// </summary>
    public class JsonSerializer
    {
        public static JsonSerializer s_JsonSerializer = new JsonSerializer();

        public JsonObject SerializeToJson(object inObject)
        {
            return SimpleJson.SimpleJson.DeserializeObject(SimpleJson.SimpleJson.SerializeObject(inObject)) as JsonObject;
        }

        /// <summary>A null reply (no connection) gives null, which the callers check.</summary>
        public T Deserialize<T>(JsonObject inJson)
        {
            return inJson == null ? default(T) : SimpleJson.SimpleJson.DeserializeObject<T>(inJson.ToString());
        }
    }
}
