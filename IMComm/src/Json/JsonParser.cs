using System;
using System.Text;
using Newtonsoft.Json;

namespace IMTalk.Json
{
    /// <summary>
    /// Writes an object as JSON text (Newtonsoft.Json).
    /// </summary>
    public class JsonSerializer
    {
        private object obj;

        public JsonSerializer(object obj)
        {
            this.obj = obj;
        }

        /// <summary>
        /// The JSON text; the caller sends it in the given encoding.
        /// </summary>
        public string Serialize(Encoding encoding)
        {
            return JsonConvert.SerializeObject(obj);
        }
    }

    /// <summary>
    /// Reads JSON text into an object of a given type (Newtonsoft.Json).
    /// </summary>
    public class JsonParser
    {
        private string json;

        public JsonParser(string json)
        {
            this.json = json;
        }

        public object Parse(Type type)
        {
            return JsonConvert.DeserializeObject(json, type);
        }
    }
}
