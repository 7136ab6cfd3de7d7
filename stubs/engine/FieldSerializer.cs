// Stand-in for the native engine's file formats and data copies: writes any GalsaVo data object
// (its fields, lists and boxed times) as XML and reads it back, and deep-copies device graphs so
// that GetDevice hands out snapshots. The native file formats are not known here; files written
// by the stand-in are read back by the stand-in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Linq;

/// <summary>
/// Walks every instance field of a type and its base classes by reflection and recurses into each
/// value. In Write, DateTime, TimeSpan, enums and other scalars become invariant-culture text, with
/// dates stored through ToBinary and spans and enums as 64-bit numbers. Arrays and IList values
/// become child elements named i, and a null gets a null attribute. When the runtime type differs
/// from the declared one, it goes into a t attribute for Read to load. Copy and Read build objects
/// with GetUninitializedObject, so no constructor runs.
/// </summary>
internal static class FieldSerializer
{
    private const BindingFlags InstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    private static IEnumerable<FieldInfo> FieldsOf(Type type)
    {
        for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            foreach (var field in t.GetFields(InstanceFields))
                yield return field;
    }

    private static bool IsScalar(Type type) =>
        type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
        || type == typeof(DateTime) || type == typeof(TimeSpan);

    /// <summary>Reads a private field, for the few values the data classes keep without a getter.</summary>
    internal static object GetField(object owner, string name)
    {
        for (var t = owner.GetType(); t != null; t = t.BaseType)
        {
            var field = t.GetField(name, InstanceFields);
            if (field != null)
                return field.GetValue(owner);
        }
        return null;
    }

    internal static T Clone<T>(T value) where T : class => (T)Copy(value);

    private static object Copy(object value)
    {
        if (value == null || IsScalar(value.GetType()))
            return value;
        var type = value.GetType();
        if (type.IsArray)
        {
            var source = (Array)value;
            var copy = Array.CreateInstance(type.GetElementType(), source.Length);
            for (int i = 0; i < source.Length; i++)
                copy.SetValue(Copy(source.GetValue(i)), i);
            return copy;
        }
        if (value is IList list)
        {
            var copy = (IList)Activator.CreateInstance(type);
            foreach (var item in list)
                copy.Add(Copy(item));
            return copy;
        }
        var result = FormatterServices.GetUninitializedObject(type);
        foreach (var field in FieldsOf(type))
            field.SetValue(result, Copy(field.GetValue(value)));
        return result;
    }

    internal static XElement Write(string name, object value, Type declared)
    {
        var element = new XElement(name);
        if (value == null)
        {
            element.SetAttributeValue("null", "1");
            return element;
        }
        var type = value.GetType();
        if (type != declared)
            element.SetAttributeValue("t", type.AssemblyQualifiedName);
        if (type == typeof(DateTime))
            element.Value = ((DateTime)value).ToBinary().ToString(CultureInfo.InvariantCulture);
        else if (type == typeof(TimeSpan))
            element.Value = ((TimeSpan)value).Ticks.ToString(CultureInfo.InvariantCulture);
        else if (type.IsEnum)
            element.Value = Convert.ToInt64(value).ToString(CultureInfo.InvariantCulture);
        else if (IsScalar(type))
            element.Value = Convert.ToString(value, CultureInfo.InvariantCulture);
        else if (type.IsArray)
            foreach (var item in (Array)value)
                element.Add(Write("i", item, type.GetElementType()));
        else if (value is IList list)
        {
            var itemType = type.IsGenericType ? type.GetGenericArguments()[0] : typeof(object);
            foreach (var item in list)
                element.Add(Write("i", item, itemType));
        }
        else
            foreach (var field in FieldsOf(type))
                element.Add(Write(XmlConvert.EncodeLocalName(field.Name), field.GetValue(value), field.FieldType));
        return element;
    }

    internal static object Read(XElement element, Type declared)
    {
        if ((string)element.Attribute("null") == "1")
            return null;
        var typeName = (string)element.Attribute("t");
        var type = typeName != null ? Type.GetType(typeName, true) : declared;
        var text = element.Value;
        if (type == typeof(DateTime))
            return DateTime.FromBinary(long.Parse(text, CultureInfo.InvariantCulture));
        if (type == typeof(TimeSpan))
            return TimeSpan.FromTicks(long.Parse(text, CultureInfo.InvariantCulture));
        if (type.IsEnum)
            return Enum.ToObject(type, long.Parse(text, CultureInfo.InvariantCulture));
        if (type == typeof(string))
            return text;
        if (IsScalar(type))
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        var items = new List<XElement>(element.Elements("i"));
        if (type.IsArray)
        {
            var array = Array.CreateInstance(type.GetElementType(), items.Count);
            for (int i = 0; i < items.Count; i++)
                array.SetValue(Read(items[i], type.GetElementType()), i);
            return array;
        }
        if (typeof(IList).IsAssignableFrom(type))
        {
            var list = (IList)Activator.CreateInstance(type);
            var itemType = type.IsGenericType ? type.GetGenericArguments()[0] : typeof(object);
            foreach (var item in items)
                list.Add(Read(item, itemType));
            return list;
        }
        var result = FormatterServices.GetUninitializedObject(type);
        foreach (var field in FieldsOf(type))
        {
            var child = element.Element(XmlConvert.EncodeLocalName(field.Name));
            if (child != null)
                field.SetValue(result, Read(child, field.FieldType));
        }
        return result;
    }
}
