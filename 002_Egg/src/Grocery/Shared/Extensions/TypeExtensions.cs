/*
 * Reflection helpers that sort a Type into list, dictionary, JSON DTO or protobuf message,
 * checking both the .NET and the Protobuf collection types.
 */
using System;
using System.Collections.Generic;
using Egg.Grocery.Shared.Serialization;
using Google.Protobuf;

namespace Egg.Grocery.Shared.Extensions
{
    public static class TypeExtensions
    {
        public static bool IsGenericListType(this Type type)
        {
            return IsDerivedFromGenericType(type, typeof(List<>)) || IsDerivedFromGenericType(type, typeof(Google.Protobuf.Collections.RepeatedField<>));
        }

        public static bool IsGenericDictionaryType(this Type type)
        {
            return IsDerivedFromGenericType(type, typeof(Dictionary<,>)) || IsDerivedFromGenericType(type, typeof(Google.Protobuf.Collections.MapField<,>));
        }

        /// <summary>
        /// Walks up the BaseType chain and compares each level's open generic definition to
        /// parentGenericType, stopping at object or null. Interfaces are never on that chain, so
        /// List&lt;int&gt; matches List&lt;&gt; but not IList&lt;&gt;. A class that derives from
        /// List&lt;string&gt; also matches.
        /// </summary>
        public static bool IsDerivedFromGenericType(this Type childGenericType, Type parentGenericType)
        {
            var currentType = childGenericType;

            while (currentType != null && currentType != typeof(object))
            {
                var cur = currentType.IsGenericType ? currentType.GetGenericTypeDefinition() : currentType;
                if (parentGenericType == cur)
                {
                    return true;
                }
                currentType = currentType.BaseType;
            }
            return false;
        }

        public static bool IsJsonSerializableDto(this Type type)
        {
            // True for JsonSerializableDto itself and for any record deriving from it.
            return typeof(JsonSerializableDto).IsAssignableFrom(type);
        }

        public static bool IsIMessage(this Type type)
        {
            return typeof(IMessage).IsAssignableFrom(type);
        }
        
    }
}
