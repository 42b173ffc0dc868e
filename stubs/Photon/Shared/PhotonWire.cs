// Stand-in for Photon's wire protocol: the messages between stubs/Photon and the server stand-in (also compiled into stubs/GameServer).
// A message is an object[] whose first item is the operation name; on the wire it is a 4-byte little-endian length and then
// the type-tagged value, so byte, short, int, long, float, double, bool, string, arrays, Dictionary<string, object>,
// Hashtable and null arrive with the type they were sent with.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ExitGames.Client.Photon
{
    internal static class PhotonWire
    {
        const byte TagNull = 0;
        const byte TagTypedArray = 9;
        const byte TagObjectArray = 10;
        const byte TagStringDictionary = 11;
        const byte TagHashtable = 12;

        // Tags 1-8 are the plain types, by their index here.
        static readonly Type[] plainTypes =
        {
            null, typeof(byte), typeof(bool), typeof(short), typeof(int), typeof(long), typeof(float), typeof(double), typeof(string)
        };

        public static void WriteMessage(Stream stream, object[] message)
        {
            MemoryStream buffer = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(buffer, Encoding.UTF8);
            writer.Write(0);
            Write(writer, message);
            writer.Flush();
            byte[] bytes = buffer.GetBuffer();
            int length = (int)buffer.Length;
            BinaryPrimitives.WriteInt32LittleEndian(bytes.AsSpan(0, 4), length - 4);
            stream.Write(bytes, 0, length);
        }

        /// <summary>Reads one message; null when the stream has ended.</summary>
        public static object[] ReadMessage(Stream stream)
        {
            byte[] head = new byte[4];
            if (stream.ReadAtLeast(head, 4, false) < 4)
            {
                return null;
            }
            byte[] body = new byte[BinaryPrimitives.ReadInt32LittleEndian(head)];
            if (stream.ReadAtLeast(body, body.Length, false) < body.Length)
            {
                return null;
            }
            return (object[])Read(new BinaryReader(new MemoryStream(body), Encoding.UTF8));
        }

        static void Write(BinaryWriter writer, object value)
        {
            switch (value)
            {
                case null:
                    writer.Write(TagNull);
                    return;
                case Hashtable table:
                    writer.Write(TagHashtable);
                    writer.Write(table.Count);
                    foreach (KeyValuePair<object, object> pair in table)
                    {
                        Write(writer, pair.Key);
                        Write(writer, pair.Value);
                    }
                    return;
                case Dictionary<string, object> dictionary:
                    writer.Write(TagStringDictionary);
                    writer.Write(dictionary.Count);
                    foreach (KeyValuePair<string, object> pair in dictionary)
                    {
                        writer.Write(pair.Key);
                        Write(writer, pair.Value);
                    }
                    return;
                case object[] items when items.GetType() == typeof(object[]):
                    writer.Write(TagObjectArray);
                    writer.Write(items.Length);
                    foreach (object item in items)
                    {
                        Write(writer, item);
                    }
                    return;
                case Array array:
                    byte elementTag = TagOf(array.GetType().GetElementType());
                    if (elementTag == TagNull || array.Rank != 1)
                    {
                        throw new NotSupportedException("The Photon stand-in cannot send a " + array.GetType());
                    }
                    writer.Write(TagTypedArray);
                    writer.Write(elementTag);
                    writer.Write(array.Length);
                    foreach (object item in array)
                    {
                        WritePlain(writer, elementTag, item);
                    }
                    return;
            }
            byte tag = TagOf(value.GetType());
            if (tag == TagNull)
            {
                // Any type not handled above throws here. PUN can also send the types registered
                // through its custom types, such as Vector2, Vector3, Quaternion and PhotonPlayer.
                throw new NotSupportedException("The Photon stand-in cannot send a " + value.GetType());
            }
            writer.Write(tag);
            WritePlain(writer, tag, value);
        }

        static object Read(BinaryReader reader)
        {
            byte tag = reader.ReadByte();
            switch (tag)
            {
                case TagNull:
                    return null;
                case TagHashtable:
                {
                    int count = reader.ReadInt32();
                    Hashtable table = new Hashtable();
                    for (int i = 0; i < count; i++)
                    {
                        object key = Read(reader);
                        table[key] = Read(reader);
                    }
                    return table;
                }
                case TagStringDictionary:
                {
                    int count = reader.ReadInt32();
                    Dictionary<string, object> dictionary = new Dictionary<string, object>();
                    for (int i = 0; i < count; i++)
                    {
                        string key = reader.ReadString();
                        dictionary[key] = Read(reader);
                    }
                    return dictionary;
                }
                case TagObjectArray:
                {
                    object[] items = new object[reader.ReadInt32()];
                    for (int i = 0; i < items.Length; i++)
                    {
                        items[i] = Read(reader);
                    }
                    return items;
                }
                case TagTypedArray:
                {
                    byte elementTag = reader.ReadByte();
                    Array array = Array.CreateInstance(plainTypes[elementTag], reader.ReadInt32());
                    for (int i = 0; i < array.Length; i++)
                    {
                        array.SetValue(ReadPlain(reader, elementTag), i);
                    }
                    return array;
                }
                default:
                    return ReadPlain(reader, tag);
            }
        }

        static byte TagOf(Type type)
        {
            int index = Array.IndexOf(plainTypes, type);
            return index < 0 ? TagNull : (byte)index;
        }

        static void WritePlain(BinaryWriter writer, byte tag, object value)
        {
            switch (tag)
            {
                case 1: writer.Write((byte)value); break;
                case 2: writer.Write((bool)value); break;
                case 3: writer.Write((short)value); break;
                case 4: writer.Write((int)value); break;
                case 5: writer.Write((long)value); break;
                case 6: writer.Write((float)value); break;
                case 7: writer.Write((double)value); break;
                case 8:
                    // A string inside a string[] may be null.
                    writer.Write(value != null);
                    if (value != null)
                    {
                        writer.Write((string)value);
                    }
                    break;
            }
        }

        static object ReadPlain(BinaryReader reader, byte tag)
        {
            switch (tag)
            {
                case 1: return reader.ReadByte();
                case 2: return reader.ReadBoolean();
                case 3: return reader.ReadInt16();
                case 4: return reader.ReadInt32();
                case 5: return reader.ReadInt64();
                case 6: return reader.ReadSingle();
                case 7: return reader.ReadDouble();
                case 8: return reader.ReadBoolean() ? reader.ReadString() : null;
                default: throw new InvalidDataException("Unknown Photon stand-in type tag " + tag);
            }
        }
    }
}
