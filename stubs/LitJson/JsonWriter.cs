// Small working replacement of LitJson's JsonWriter: JSON text written through Newtonsoft.Json's text writer.
using System.Globalization;
using System.IO;
using Newtonsoft.Json;

namespace LitJson
{
    /// <summary>
    /// A call out of order throws Newtonsoft's JsonWriterException here, not LitJson.JsonException
    /// as LitJson's writer does.
    /// </summary>
    public class JsonWriter
    {
        private readonly StringWriter text = new StringWriter(CultureInfo.InvariantCulture);
        private readonly JsonTextWriter writer;

        public JsonWriter()
        {
            writer = new JsonTextWriter(text);
        }

        public void WriteObjectStart() => writer.WriteStartObject();
        public void WriteObjectEnd() => writer.WriteEndObject();
        public void WritePropertyName(string name) => writer.WritePropertyName(name);
        public void Write(long value) => writer.WriteValue(value);
        public void Write(string value) => writer.WriteValue(value);
        public void Write(bool value) => writer.WriteValue(value);
        public void Write(double value) => writer.WriteValue(value);

        /// <summary>The JSON text written so far.</summary>
        public override string ToString()
        {
            writer.Flush();
            return text.ToString();
        }
    }
}
