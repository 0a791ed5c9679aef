// Small working replacement of the LitJson core: JsonMapper hands the JSON text to Newtonsoft.Json; a contract resolver applies LitJson's member rules.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace LitJson
{
    /// <summary>The directions a JsonIgnore skips.</summary>
    [Flags]
    public enum JsonIgnoreWhen
    {
        Serializing = 1,
        Deserializing = 2
    }

    /// <summary>The error for JSON text that can't be read.</summary>
    public class JsonException : Exception
    {
        public JsonException(string message, Exception inner) : base(message, inner)
        {
        }
    }

    /// <summary>
    /// Writes public instance fields and readable properties (private ones only with JsonInclude), reads through
    /// public setters into an object made by its parameterless constructor. Enums are ints, dates keep their Kind.
    /// </summary>
    public static class JsonMapper
    {
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new Resolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind,
            DateParseHandling = DateParseHandling.DateTime
        };

        public static string ToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj, settings);
        }

        /// <summary>Null or empty text gives default(T); text that can't be read throws a LitJson.JsonException.</summary>
        public static T ToObject<T>(string json)
        {
            try
            {
                return string.IsNullOrEmpty(json) ? default(T) : JsonConvert.DeserializeObject<T>(json, settings);
            }
            catch (Newtonsoft.Json.JsonException e)
            {
                throw new JsonException(e.Message, e);
            }
        }

        private sealed class Resolver : DefaultContractResolver
        {
            private const BindingFlags Hidden = BindingFlags.Instance | BindingFlags.NonPublic;

            protected override List<MemberInfo> GetSerializableMembers(Type type)
            {
                List<MemberInfo> members = base.GetSerializableMembers(type);
                members.AddRange(type.GetFields(Hidden).Cast<MemberInfo>().Concat(type.GetProperties(Hidden))
                    .Where(m => m.IsDefined(typeof(JsonInclude), true) && !members.Contains(m)));
                return members;
            }

            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization ms)
            {
                HashSet<string> skip = new HashSet<string>(type.GetCustomAttributes<JsonIgnoreMember>(true).SelectMany(a => a.Members));
                List<JsonProperty> props = base.CreateProperties(type, ms).Where(p => !skip.Contains(p.UnderlyingName)).ToList();
                foreach (JsonProperty p in props.ToArray())
                {
                    JsonAlias alias = p.AttributeProvider.GetAttributes(typeof(JsonAlias), true).OfType<JsonAlias>().FirstOrDefault();
                    if (alias != null && alias.AcceptOriginal && alias.Alias != p.UnderlyingName)
                    {
                        // A read-only twin under the member's own name.
                        JsonProperty original = CreateProperty(type.GetMember(p.UnderlyingName, Hidden | BindingFlags.Public)[0], ms);
                        original.PropertyName = p.UnderlyingName;
                        original.ShouldSerialize = _ => false;
                        props.Add(original);
                    }
                }
                return props;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization ms)
            {
                JsonProperty p = base.CreateProperty(member, ms);
                if (member.IsDefined(typeof(JsonInclude), true))
                {
                    p.Readable = true;
                    p.Writable = member is FieldInfo f ? !f.IsInitOnly : ((PropertyInfo)member).CanWrite;
                }
                JsonIgnore ignore = member.GetCustomAttribute<JsonIgnore>(true);
                if (ignore != null)
                {
                    if ((ignore.Usage & JsonIgnoreWhen.Serializing) != 0)
                    {
                        p.ShouldSerialize = _ => false;
                    }
                    if ((ignore.Usage & JsonIgnoreWhen.Deserializing) != 0)
                    {
                        p.ShouldDeserialize = _ => false;
                    }
                }
                JsonAlias alias = member.GetCustomAttribute<JsonAlias>(true);
                if (alias != null)
                {
                    p.PropertyName = alias.Alias;
                }
                return p;
            }
        }
    }
}
