using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;

namespace Nordevia.DiagSuite.Utilities
{
    /// <summary>
    /// Reads a registry key into a model: each property with a public setter takes the value of
    /// the same name. A property of a class type is read from the subkey of its name, a list or
    /// array of a class type from the subkeys of that subkey (ordered by name, "2" before "10").
    /// A property with no value or subkey keeps its default.
    /// </summary>
    public static class RegistryReaderUtilities
    {
        /// <summary>
        /// Reads the key at keyPath under HKEY_LOCAL_MACHINE; throws when the key does not exist.
        /// </summary>
        public static T ReadEntry<T>(string keyPath) where T : new()
        {
            using (var key = Registry.LocalMachine.OpenSubKey(keyPath))
            {
                if (key == null)
                {
                    throw new ArgumentException($"Registry key not found: {keyPath}", nameof(keyPath));
                }

                return ReadEntry<T>(key);
            }
        }

        public static T ReadEntry<T>(RegistryKey key) where T : new()
        {
            return (T)ReadEntry(key, typeof(T));
        }

        private static object ReadEntry(RegistryKey key, Type type)
        {
            var entry = Activator.CreateInstance(type);

            foreach (var property in type.GetProperties().Where(property => property.GetSetMethod() != null))
            {
                var value = ReadValue(key, property.Name, property.PropertyType);
                if (value != null)
                {
                    property.SetValue(entry, value);
                }
            }

            return entry;
        }

        private static object ReadValue(RegistryKey key, string name, Type type)
        {
            var itemType = GetItemType(type);

            if (IsSubkeyType(itemType))
            {
                using (var subKey = key.OpenSubKey(name))
                {
                    if (subKey == null) return null;

                    var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(itemType));
                    foreach (var itemName in subKey.GetSubKeyNames().OrderBy(itemName => itemName.Length).ThenBy(itemName => itemName))
                    {
                        using (var itemKey = subKey.OpenSubKey(itemName))
                        {
                            list.Add(ReadEntry(itemKey, itemType));
                        }
                    }

                    if (!type.IsArray) return list;

                    var array = Array.CreateInstance(itemType, list.Count);
                    list.CopyTo(array, 0);
                    return array;
                }
            }

            if (itemType == null && IsSubkeyType(type))
            {
                using (var subKey = key.OpenSubKey(name))
                {
                    return subKey == null ? null : ReadEntry(subKey, type);
                }
            }

            var value = key.GetValue(name);
            if (value == null || type.IsInstanceOfType(value)) return value;

            if (type.IsEnum) return Enum.ToObject(type, value);

            // DWORD and QWORD values come back signed; unsigned properties keep their bits.
            if (value is int intValue && type == typeof(uint)) return unchecked((uint)intValue);
            if (value is long longValue && type == typeof(ulong)) return unchecked((ulong)longValue);

            return typeof(IConvertible).IsAssignableFrom(type) ? Convert.ChangeType(value, type) : null;
        }

        private static Type GetItemType(Type type)
        {
            if (type.IsArray) return type.GetElementType();

            if (type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(List<>) || type.GetGenericTypeDefinition() == typeof(IEnumerable<>)))
            {
                return type.GetGenericArguments()[0];
            }

            return null;
        }

        /// <summary>
        /// Classes other than string that can be created without arguments are read from subkeys.
        /// </summary>
        private static bool IsSubkeyType(Type type)
        {
            return type != null && type.IsClass && type != typeof(string) && type.GetConstructor(Type.EmptyTypes) != null;
        }
    }
}
