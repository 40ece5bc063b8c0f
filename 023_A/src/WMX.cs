using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;
using FRX = ZALRELIN.Serialization.NSDictionary;
using ERX = ZALRELIN.Serialization.NSArray;

namespace A
{
    /// <summary>
    /// Serializes objects to and from property-list dictionaries: each public field and each
    /// public read/write property (not marked XmlIgnore) is one key, named as its XmlElement
    /// attribute says or else by the member's name. Strings, numbers, booleans, dates and byte
    /// arrays are stored as they are, enums as their number, arrays and lists as arrays, and any
    /// other object as a nested dictionary. A key the dictionary lacks leaves its member as it is.
    /// </summary>
    public class WMX
    {
        public object I(FRX dictionary, Type type)
        {
            if (dictionary == null)
                return null;
            object target = Activator.CreateInstance(type, true);
            I(dictionary, target, type);
            return target;
        }

        public void I(FRX dictionary, object target, Type type)
        {
            foreach (MemberInfo member in Members(type))
            {
                object value;
                if (!dictionary.TryGetValue(KeyOf(member), out value) || value == null)
                    continue;
                FieldInfo field = member as FieldInfo;
                if (field != null)
                    field.SetValue(target, FromPlist(value, field.FieldType));
                else
                    ((PropertyInfo)member).SetValue(target, FromPlist(value, ((PropertyInfo)member).PropertyType), null);
            }
        }

        public void Z(FRX dictionary, Type type, object value)
        {
            foreach (MemberInfo member in Members(type))
            {
                FieldInfo field = member as FieldInfo;
                object item = field != null ? field.GetValue(value) : ((PropertyInfo)member).GetValue(value, null);
                if (item != null)
                    dictionary[KeyOf(member)] = ToPlist(item);
            }
        }

        private static IEnumerable<MemberInfo> Members(Type type)
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!field.IsInitOnly && !field.IsDefined(typeof(XmlIgnoreAttribute), true))
                    yield return field;
            }
            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0
                    && !property.IsDefined(typeof(XmlIgnoreAttribute), true))
                    yield return property;
            }
        }

        private static string KeyOf(MemberInfo member)
        {
            XmlElementAttribute element = (XmlElementAttribute)Attribute.GetCustomAttribute(member, typeof(XmlElementAttribute));
            return element != null && !string.IsNullOrEmpty(element.ElementName) ? element.ElementName : member.Name;
        }

        private object ToPlist(object value)
        {
            Type type = value.GetType();
            if (type.IsEnum)
                return Convert.ToInt64(value);
            if (value is string || value is byte[] || type.IsPrimitive || value is DateTime || value is decimal)
                return value;
            if (value is IList)
            {
                ERX array = new ERX();
                foreach (object item in (IList)value)
                    array.Add(item == null ? null : ToPlist(item));
                return array;
            }
            FRX dictionary = new FRX();
            Z(dictionary, type, value);
            return dictionary;
        }

        private object FromPlist(object value, Type type)
        {
            if (value is FRX && !type.IsInstanceOfType(value))
                return I((FRX)value, type);
            if (type.IsArray && value is IList && !(value is byte[]))
            {
                IList source = (IList)value;
                Array array = Array.CreateInstance(type.GetElementType(), source.Count);
                for (int i = 0; i < source.Count; i++)
                    array.SetValue(source[i] == null ? null : FromPlist(source[i], type.GetElementType()), i);
                return array;
            }
            if (type.IsGenericType && typeof(IList).IsAssignableFrom(type) && value is IList)
            {
                IList list = (IList)Activator.CreateInstance(type);
                Type element = type.GetGenericArguments()[0];
                foreach (object item in (IList)value)
                    list.Add(item == null ? null : FromPlist(item, element));
                return list;
            }
            if (type.IsInstanceOfType(value))
                return value;
            if (type.IsEnum)
                return value is string ? Enum.Parse(type, (string)value) : Enum.ToObject(type, Convert.ToInt64(value));
            Type nullable = Nullable.GetUnderlyingType(type);
            if (nullable != null)
                return FromPlist(value, nullable);
            return Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
