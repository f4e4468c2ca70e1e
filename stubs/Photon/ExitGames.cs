// Stand-in for Photon PUN: the ExitGames.Client.Photon types the game uses (Hashtable, PhotonPeer.RegisterType and the custom-type round trip).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ExitGames.Client.Photon
{
    /// <summary>Photon's Hashtable: a Dictionary whose indexer gives null for a missing key.</summary>
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get { object value; return TryGetValue(key, out value) ? value : null; }
            set { base[key] = value; }
        }
    }

    public delegate byte[] SerializeMethod(object customObject);
    public delegate object DeserializeMethod(byte[] serializedCustomObject);

    public class PhotonPeer
    {
        private class CustomType { public byte Code; public SerializeMethod Serialize; public DeserializeMethod Deserialize; }
        private static readonly Dictionary<Type, CustomType> customTypes = new Dictionary<Type, CustomType>();

        static PhotonPeer()
        {
            EngineLoop.Resetting += () => customTypes.Clear();
        }

        /// <summary>Registers a custom type; a type or code that is already registered is refused.</summary>
        public static bool RegisterType(Type customType, byte code, SerializeMethod serializeMethod, DeserializeMethod constructor)
        {
            if (customType == null || serializeMethod == null || constructor == null || customTypes.ContainsKey(customType))
            {
                return false;
            }
            foreach (var t in customTypes.Values)
            {
                if (t.Code == code)
                {
                    return false;
                }
            }
            customTypes[customType] = new CustomType { Code = code, Serialize = serializeMethod, Deserialize = constructor };
            return true;
        }

        /// <summary>What a receiver gets for a sent value: registered types (and arrays of them) go through their serialise/deserialise pair.</summary>
        internal static object Transfer(object value)
        {
            if (value == null)
            {
                return null;
            }
            var type = value.GetType();
            CustomType custom;
            if (customTypes.TryGetValue(type, out custom))
            {
                return custom.Deserialize(custom.Serialize(value));
            }
            if (type.IsArray && customTypes.ContainsKey(type.GetElementType()))
            {
                var source = (Array)value;
                var copy = Array.CreateInstance(type.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++)
                {
                    copy.SetValue(Transfer(source.GetValue(i)), i);
                }
                return copy;
            }
            return value;
        }
    }
}
