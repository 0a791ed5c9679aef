using System;
using System.Collections.Generic;

namespace LitJson {

  /// <summary>
  /// Marks a field or property to be ignored when serializing and/or deserializing.
  /// By default both directions are ignored.
  /// </summary>
  [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
  public class JsonIgnore : Attribute {
    /// <summary>
    /// A flags value, so one attribute can ignore one or both directions.
    /// </summary>
    public JsonIgnoreWhen Usage { get; private set; }

    public JsonIgnore() {
      Usage = JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing;
    }

    public JsonIgnore(JsonIgnoreWhen usage) {
      Usage = usage;
    }
  }

  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = true)]
  public class JsonIgnoreMember : Attribute {
    /// <summary>
    /// Names in a set, so repeated names have no effect; several attributes may be stacked on one
    /// type.
    /// </summary>
    public HashSet<string> Members { get; private set; }

    /// <summary>
    /// The array goes to the collection constructor; the cast picks that overload over recursing
    /// into this one.
    /// </summary>
    public JsonIgnoreMember(params string[] members) :
      this((ICollection<string>) members)
    { }

    public JsonIgnoreMember(ICollection<string> members) {
      Members = new HashSet<string>(members);
    }
  }

  [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
  public class JsonInclude : Attribute { }

  /// <summary>
  /// This attribute is used to associate a member with a specified name in the json object.
  /// </summary>
  [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
  public class JsonAlias : Attribute {
    /// <summary>
    /// the name to use as the property name in the json object
    /// </summary>
    public string Alias { get; private set; }

    /// <summary>
    /// Whether or not to also accept the member's original name.
    /// </summary>
    public bool AcceptOriginal { get; private set; }

    /// <summary>
    /// By default only the alias is recognised; acceptOriginalName also lets the member's own name
    /// be read.
    /// </summary>
    public JsonAlias(string aliasName, bool acceptOriginalName = false) {
      Alias = aliasName;
      AcceptOriginal = acceptOriginalName;
    }
  }

}
