/*
 * Computes a hex MurmurHash3 digest of a CommonConfig over its binary serialization. Separately,
 * PrepareForHash walks the config's object graph by reflection and rewrites it in place. The walk
 * skips primitives, the SimpleTypes and nulls, and recurses into other objects and collection
 * elements. It replaces each non-array collection with a new instance of the same runtime type
 * built from the old one. GetCommonConfigHash does not call PrepareForHash itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Gardalor.Config;

namespace Gardalor.Config.ConfigHash
{
    public static class CommonConfigHashingExtension
    {
        /// <summary>
        /// Leaf types besides the primitives; values of these types are never descended into.
        /// </summary>
        private static readonly HashSet<Type> SimpleTypes = new HashSet<Type>
        {
            typeof(string),
            typeof(DateTime),
            typeof(decimal),
            typeof(DateTimeOffset),
            typeof(TimeSpan),
            typeof(Guid)
        };

        public static string GetCommonConfigHash(this CommonConfig config)
        {
            // Any field the binary serializer writes affects the hash. The config itself is not
            // changed here.
            var serialized = ConfigSerializer.BinarySerializer.Serialize(config);
            string hash = ComputeHashCode(serialized);
            return hash;
        }

        public static CommonConfig PrepareForHash(this CommonConfig config)
        {
            // Mutates the given config and returns the same reference.
            return PrepareForHash<CommonConfig>(config);
        }

        private static T PrepareForHash<T>(T objectToPrepare)
        {
            if (objectToPrepare == null)
            {
                throw new ArgumentNullException($"{nameof(objectToPrepare)} is null");
            }

            PrepareForHashInternal(objectToPrepare);

            return objectToPrepare;
        }

        /// <summary>
        /// The defaults give a 128-bit hash with seed 0, which is 16 bytes shown as 32 hex digits.
        /// </summary>
        private static string ComputeHashCode(byte[] bytes, int hashSizeInBits = 128, uint hashSeed = 0)
        {
            var config = new System.Data.HashFunction.MurmurHash.MurmurHash3Config
            {
                HashSizeInBits = hashSizeInBits,
                Seed = hashSeed
            };
            var mmHash3 = System.Data.HashFunction.MurmurHash.MurmurHash3Factory.Instance.Create(config);
            System.Data.HashFunction.IHashValue hashValue = mmHash3.ComputeHash(bytes);
            return hashValue.AsHexString();
        }

        private static void PrepareForHashInternal(object objectToPrepare)
        {
            // This returns public and private fields of the runtime type, plus inherited
            // non-private ones. Private fields declared on base classes are not visited.
            FieldInfo[] fieldInfos = objectToPrepare.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

            foreach (var fieldInfo in fieldInfos)
            {
                // The check uses the declared field type, before the value is read.
                if (IsSimpleOrPrimitiveType(fieldInfo.FieldType)) continue;

                object fieldValue = fieldInfo.GetValue(objectToPrepare);

                if (fieldValue == null) continue;

                if (fieldValue is System.Collections.ICollection)
                {
                    Type fieldValueType = fieldValue.GetType();

                    if (fieldValueType.IsArray)
                    {
                        ProcessArrayValue(fieldValueType, fieldValue);
                    }
                    else
                    {
                        object query = ProcessNonArrayCollectionValue(fieldValueType, fieldValue);

                        // Rebuilds the collection through a constructor of its runtime type that
                        // takes the collection, e.g. new List<T>(items). A type without such a
                        // constructor makes Activator throw, and nothing in this class catches
                        // that.
                        object convertedFieldValue = Activator.CreateInstance(fieldValueType, query);
                        fieldInfo.SetValue(objectToPrepare, convertedFieldValue);
                    }
                }
                else
                {
                    PrepareForHashInternal(fieldValue);
                }
            }
        }

        private static void ProcessArrayValue(Type valueType, object value)
        {
            // Arrays of simple elements are left alone. Otherwise each element is prepared in
            // place and the array object itself is kept.
            if (IsSimpleOrPrimitiveType(valueType.GetElementType())) return;

            ProcessCollection(value);
        }

        private static void ProcessNonDictionaryCollectionValue(Type valueType, object value)
        {
            // List<string> is skipped, while a list of config objects has its elements walked. A
            // non-generic collection has no type arguments, so All returns true and it is skipped
            // too.
            if (valueType.GetGenericArguments().All(IsSimpleOrPrimitiveType)) return;

            ProcessCollection(value);
        }

        private static void ProcessCollection(object value)
        {
            var collection = value as System.Collections.IEnumerable;

            foreach (var element in collection)
            {
                if (element == null) continue;

                PrepareForHashInternal(element);
            }
        }

        private static object ProcessDictionaryValue(Type valueType, object value)
        {
            // Dictionary<string, int> comes back unchanged. Otherwise a copy is made and its
            // entries are overwritten from the source.
            if (valueType.GetGenericArguments().All(IsSimpleOrPrimitiveType)) return value;

            var sourceDictionary = value as System.Collections.IDictionary;
            var convertedDictionary = Activator.CreateInstance(valueType, sourceDictionary) as System.Collections.IDictionary;

            foreach (object key in sourceDictionary?.Keys)
            {
                var dictionaryValue = sourceDictionary[key];
                if (dictionaryValue == null) continue;

                if (dictionaryValue is System.Collections.ICollection)
                {
                    var dictionaryValueType = dictionaryValue.GetType();
                    // An array value is prepared in place, so the copied entry still refers to the
                    // same array.
                    if (dictionaryValueType.IsArray) ProcessArrayValue(dictionaryValueType, dictionaryValue);
                    else
                    {
                        object dictionaryValueResult = ProcessNonArrayCollectionValue(dictionaryValueType, dictionaryValue);
                        convertedDictionary[key] = Activator.CreateInstance(dictionaryValueType, dictionaryValueResult);
                    }
                }
                else
                {
                    // Other values are prepared in place, and the same reference is stored back
                    // into the copy.
                    convertedDictionary[key] = PrepareForHash(dictionaryValue);
                }
            }

            return convertedDictionary;
        }

        private static object ProcessNonArrayCollectionValue(Type valueType, object value)
        {
            // The dictionary test must come first: a dictionary is also a collection, and the
            // other path would only walk its key-value pairs instead of copying it.
            if (value is System.Collections.IDictionary) return ProcessDictionaryValue(valueType, value);

            ProcessNonDictionaryCollectionValue(valueType, value);
            return value;
        }

        private static bool IsSimpleOrPrimitiveType(Type type)
        {
            // IsPrimitive covers bool, char and the built-in integer and floating types. It does
            // not cover enums, nullables or decimal, so decimal is listed in SimpleTypes.
            return type.IsPrimitive || SimpleTypes.Contains(type);
        }
    }
}
