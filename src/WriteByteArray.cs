using System;
using System.Buffers.Binary;
using System.Text;

/// <summary>
/// Writes packet fields into m_Stream at its position; the twin of ReadByteArray, with the same
/// byte orders: integers follow type (big-endian by default), a float is always the reverse of the
/// host's bytes, a double always little-endian, a UTF string a 16-bit length then its UTF-8 bytes.
/// </summary>
public class WriteByteArray : ByteArray
{
    public WriteByteArray()
    {
    }

    public WriteByteArray(Int32 capacity)
        : base(capacity)
    {
    }

    void Put(byte[] bytes)
    {
        m_Stream.Write(bytes, 0, bytes.Length);
    }

    public void WriteBoolean(bool value)
    {
        m_Stream.WriteByte(value ? (byte)1 : (byte)0);
    }

    public void WriteByte(byte value)
    {
        m_Stream.WriteByte(value);
    }

    public void WriteDouble(double value)
    {
        byte[] temp = new byte[8];
        BinaryPrimitives.WriteDoubleLittleEndian(temp, value);
        Put(temp);
    }

    public void WriteFloat(float value)
    {
        byte[] temp = BitConverter.GetBytes(value);
        Array.Reverse(temp);
        Put(temp);
    }

    public void WriteInt(int value)
    {
        byte[] temp = new byte[4];
        if (type == Endian.Big_Endian)
            BinaryPrimitives.WriteInt32BigEndian(temp, value);
        else
            BinaryPrimitives.WriteInt32LittleEndian(temp, value);
        Put(temp);
    }

    public void WriteLong(Int64 value)
    {
        byte[] temp = new byte[8];
        if (type == Endian.Big_Endian)
            BinaryPrimitives.WriteInt64BigEndian(temp, value);
        else
            BinaryPrimitives.WriteInt64LittleEndian(temp, value);
        Put(temp);
    }

    public void WriteShort(Int16 value)
    {
        byte[] temp = new byte[2];
        if (type == Endian.Big_Endian)
            BinaryPrimitives.WriteInt16BigEndian(temp, value);
        else
            BinaryPrimitives.WriteInt16LittleEndian(temp, value);
        Put(temp);
    }

    public void WriteUTF(string value)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(value);
        WriteShort((Int16)bytes.Length);
        Put(bytes);
    }
}
