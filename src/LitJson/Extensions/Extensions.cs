/*
 * Extension methods that write a JSON property name and then its value in one call. There is one
 * overload each for long, string, bool and double.
 */
namespace LitJson.Extensions {
    public static class Extensions {
        /// <summary>
        /// The name is written before the value, so the writer pairs them in that order.
        /// </summary>
        public static void WriteProperty(this JsonWriter w, string name, long value) {
            w.WritePropertyName(name);

            w.Write(value);
        }

        public static void WriteProperty(this JsonWriter w, string name, string value) {
            w.WritePropertyName(name);

            w.Write(value);
        }

        public static void WriteProperty(this JsonWriter w, string name, bool value) {
            w.WritePropertyName(name);

            w.Write(value);
        }

        public static void WriteProperty(this JsonWriter w, string name, double value) {
            w.WritePropertyName(name);

            w.Write(value);
        }
    }
}
