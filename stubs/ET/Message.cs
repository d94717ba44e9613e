// Part of the small working replacement for the ET framework: message interfaces, opcodes, protobuf packer, TCP framing (no Unity: the server stand-in compiles it too).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace ETModel
{
    public interface IMessage
    {
    }

    public interface IRequest : IMessage
    {
        int RpcId { get; set; }
    }

    public interface IResponse : IMessage
    {
        int RpcId { get; set; }
        int Error { get; set; }
        string Message { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class MessageAttribute : Attribute
    {
        public ushort Opcode { get; }

        public MessageAttribute(ushort opcode)
        {
            Opcode = opcode;
        }
    }

    /// <summary>
    /// Opcode of each message class, read from its [Message] attribute in the assembly that declares IMessage.
    /// </summary>
    public static class OpcodeTypes
    {
        private static readonly Dictionary<ushort, Type> types = new Dictionary<ushort, Type>();
        private static readonly Dictionary<Type, ushort> opcodes = new Dictionary<Type, ushort>();

        static OpcodeTypes()
        {
            foreach (Type type in typeof(IMessage).Assembly.GetTypes())
            {
                MessageAttribute attribute = type.GetCustomAttribute<MessageAttribute>();
                if (attribute == null)
                {
                    continue;
                }
                if (types.ContainsKey(attribute.Opcode))
                {
                    throw new InvalidOperationException($"opcode {attribute.Opcode} used by {types[attribute.Opcode].Name} and {type.Name}");
                }
                types.Add(attribute.Opcode, type);
                opcodes.Add(type, attribute.Opcode);
            }
        }

        public static ushort GetOpcode(Type type)
        {
            if (!opcodes.TryGetValue(type, out ushort opcode))
            {
                throw new InvalidOperationException($"{type.Name} has no [Message] opcode");
            }
            return opcode;
        }

        /// <summary>
        /// Null for an opcode that no class declares.
        /// </summary>
        public static Type GetType(ushort opcode)
        {
            types.TryGetValue(opcode, out Type type);
            return type;
        }
    }

    public class ProtobufPacker
    {
        public byte[] SerializeTo(object message)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                ProtoBuf.Serializer.NonGeneric.Serialize(stream, message);
                return stream.ToArray();
            }
        }

        public object DeserializeFrom(Type type, byte[] bytes, int index, int count)
        {
            using (MemoryStream stream = new MemoryStream(bytes, index, count))
            {
                return ProtoBuf.Serializer.NonGeneric.Deserialize(type, stream);
            }
        }
    }

    /// <summary>
    /// One frame on the wire: int32 little-endian length of the rest, ushort little-endian opcode, protobuf body.
    /// </summary>
    public static class Packet
    {
        public const int MaxSize = 16 * 1024 * 1024;

        private static readonly ProtobufPacker packer = new ProtobufPacker();

        public static byte[] Encode(object message)
        {
            ushort opcode = OpcodeTypes.GetOpcode(message.GetType());
            byte[] body = packer.SerializeTo(message);
            byte[] frame = new byte[6 + body.Length];
            BitConverter.TryWriteBytes(new Span<byte>(frame, 0, 4), 2 + body.Length);
            BitConverter.TryWriteBytes(new Span<byte>(frame, 4, 2), opcode);
            if (!BitConverter.IsLittleEndian)
            {
                Array.Reverse(frame, 0, 4);
                Array.Reverse(frame, 4, 2);
            }
            Buffer.BlockCopy(body, 0, frame, 6, body.Length);
            return frame;
        }

        /// <summary>
        /// Blocks until one whole frame is read and returns its message. Null when the stream ends (closed, reset
        /// or disposed), also in the middle of a frame. A bad length or an unknown opcode throws InvalidDataException.
        /// </summary>
        public static object Read(Stream stream)
        {
            byte[] head = new byte[4];
            if (!ReadFully(stream, head, 4))
            {
                return null;
            }
            int length = head[0] | head[1] << 8 | head[2] << 16 | head[3] << 24;
            if (length < 2 || length > MaxSize)
            {
                throw new InvalidDataException($"bad frame length {length}");
            }
            byte[] rest = new byte[length];
            if (!ReadFully(stream, rest, length))
            {
                return null;
            }
            ushort opcode = (ushort)(rest[0] | rest[1] << 8);
            Type type = OpcodeTypes.GetType(opcode);
            if (type == null)
            {
                throw new InvalidDataException($"unknown opcode {opcode}");
            }
            return packer.DeserializeFrom(type, rest, 2, length - 2);
        }

        private static bool ReadFully(Stream stream, byte[] buffer, int count)
        {
            int done = 0;
            try
            {
                while (done < count)
                {
                    int n = stream.Read(buffer, done, count - done);
                    if (n <= 0)
                    {
                        return false;
                    }
                    done += n;
                }
            }
            catch (IOException)
            {
                return false;
            }
            catch (ObjectDisposedException)
            {
                return false;
            }
            return true;
        }
    }
}
