using System;
using System.Text;
using System.IO;

/// <summary>
/// Reads packet fields through a BinaryReader over m_Stream. The reader must be recreated with Init
/// whenever m_Stream is replaced.
/// </summary>
public class ReadByteArray : ByteArray
{
    public BinaryReader m_Reader;//ReadByteArray;//读取的数据

    public override void Init()
    {
        m_Reader = new BinaryReader(m_Stream);
    }

    /// <summary>
    /// The base constructor has already made a stream and, through the virtual Init, a reader over
    /// it. Both are replaced here.
    /// </summary>
    public ReadByteArray()
    {
        m_Stream = new MemoryStream();

        Init();
    }

    public ReadByteArray(MemoryStream ms)
    {
        m_Stream = ms;

        Init();
    }

    public ReadByteArray(System.Byte[] buffer)
    {
        m_Stream = new MemoryStream(buffer);

        Init();
    }

    /// <summary>
    /// Shares WbArray's stream instead of copying it and rewinds it, so reads also move WbArray's
    /// position. An empty WbArray leaves the empty stream made by the base constructor.
    /// </summary>
    public ReadByteArray(ByteArray WbArray)
    {
        if (WbArray.Length > 0)
        {
            m_Stream = WbArray.m_Stream;
            m_Stream.Position = 0;
            Init();

        }
    }


    /// <summary>
    /// Any nonzero byte reads as true.
    /// </summary>
    public Boolean ReadBoolean()
    {
        byte b = m_Reader.ReadByte();
        return b != 0 ? true : false;
    }


    public byte ReadByte()
    {
        return m_Reader.ReadByte();
    }

    /// <summary>
    /// bytes must hold offset + length. Near the end of the stream, fewer bytes are copied.
    /// </summary>
    public void ReadBytes(byte[] bytes, uint offset, uint length)
    {
        byte[] data = m_Reader.ReadBytes((int)length);
        for (int i = 0; i < data.Length; i++)
        {
            bytes[i + offset] = data[i];
        }
    }

    /// <summary>
    /// Always uses BinaryReader's little-endian order, whatever type says.
    /// </summary>
    public double ReadDouble()
    {
        return m_Reader.ReadDouble();
    }

    /// <summary>
    /// Always reverses four bytes into host order, whatever type says. On a little-endian host, 3F
    /// 80 00 00 reads as 1.0. Fewer than four remaining bytes throw IndexOutOfRangeException.
    /// </summary>
    public float ReadFloat()
    {
        //Reverses the sort order of the array or a portion of the array .
        byte[] temp = m_Reader.ReadBytes(4);
        byte[] pTemp = new byte[4];
        int index = 3;
        int index1 = 0;
        while (index >= 0)
        {
            pTemp[index1] = temp[index];
                index--;
                index1++;
        }
        
        Single value = BitConverter.ToSingle(pTemp, 0);
        return value;
    }

    /// <summary>
    /// Reads a four byte signed integer from the byte stream .
    /// </summary>
    /// <returns>A four byte signed integer read from the stream.</returns>
    public int ReadInt()
    {
        if (type == Endian.Big_Endian)
        {
            byte[] temp = m_Reader.ReadBytes(4);
            // 00 00 01 02 gives 258. A top byte of 0x80 or more makes the value negative, so FF FF
            // FF FE gives -2. A short read throws IndexOutOfRangeException rather than
            // EndOfStreamException.
            return temp[0] << 24 | temp[1] << 16 | temp[2] << 8 | temp[3];
        }

        return m_Reader.ReadInt32();
    }

    /// <summary>
    /// Reads an eight byte signed integer from the byte stream .
    /// </summary>
    public Int64 ReadLong()
    {
 
        if (type == Endian.Big_Endian)
        {
            byte[] temp = m_Reader.ReadBytes(8);

            UInt32 high_32bits = ((UInt32)temp[0] << 24) | ((UInt32)temp[1] << 16) | ((UInt32)temp[2] << 8) | temp[3];
            UInt32 low_32bits = ((UInt32)temp[4] << 24) | ((UInt32)temp[5] << 16) | ((UInt32)temp[6] << 8) | temp[7];

            // low_32bits is unsigned, so the OR zero-extends it and leaves the high half intact.
            return ((Int64)high_32bits)<<32 | low_32bits;
        }
        return m_Reader.ReadInt64();
    }

    /// <summary>
    /// Reads a signed 16-bit integer from the byte stream.
    /// </summary>
    /// <returns>A 16-bit signed integer from the stream .</returns>
    public Int16 ReadShort()
    {
        if (type == Endian.Big_Endian)
        {
            byte[] temp = m_Reader.ReadBytes(2);
            // The cast wraps, so FF FE gives -2.
            return (Int16)(temp[0] << 8 | temp[1]);
        }

        return m_Reader.ReadInt16();
    }

    /// <summary>
    /// Reads an unsigned byte from the byte stream.
    /// </summary>
    /// <returns> An unsigned byte read from the stream. </returns>
    public byte ReadUnsignedByte()
    {
        return m_Reader.ReadByte();
    }

    /// <summary>
    /// Reads a 32-bit unsigned integer from the byte stream .
    /// </summary>
    /// <returns> A 32-bit unsigned integer read from the stream. </returns>
    public uint ReadUnsignedInt()
    {
        if (type == Endian.Big_Endian)
        {
            byte[] temp = m_Reader.ReadBytes(4);
            return (uint)(temp[0] << 24 | temp[1] << 16 | temp[2] << 8 | temp[3]);
        }

        return (uint)m_Reader.ReadInt32();
    }

    /// <summary>
    /// Reads a unsigned short integer from the byte stream .
    /// </summary>
    public UInt16 ReadUnsignedShort()
    {
        if (type == Endian.Big_Endian)
        {
            byte[] temp = m_Reader.ReadBytes(2);
            return (UInt16)(temp[0] << 8 | temp[1]);
        }

        return m_Reader.ReadUInt16();
    }

    /// <summary>
    ///　Reads a UTF-8 string from the byte stream. The string 
    ///  is preceded by a 16-bit signed integer indicating the length in bytes.
    /// </summary>
    public string ReadUTF()
    {
        // The length prefix is signed. A negative value becomes a negative count in ReadUTFBytes,
        // where ReadBytes throws; the error is logged and an empty string is returned.
        short length = ReadShort();
        return ReadUTFBytes((uint)length);
    }

    /// <summary>
    /// Reads a sequence of UTF-8 bytes specified by the length param from byte stream.
    /// </summary>
    /// <param name="length">Read length</param>
    public string ReadUTFBytes(uint length)
    {
        // A zero length returns at once without reading. A stream that ends early decodes only the
        // bytes available.
        if (length == 0)
        {
            return string.Empty;
        }

        String value = string.Empty;

        try
        {
            byte[] bytes = m_Reader.ReadBytes((Int32)length);

            value = System.Text.Encoding.UTF8.GetString(bytes, 0, bytes.Length);
        }
        catch (Exception e)
        { CLogger.LogError(e.ToString()); }

        return value;

    }

    /// <summary>
    /// Returns a ByteArray over a copy of the next length bytes, positioned at 0. Returns null for
    /// zero length or on failure. Its Buffer can't be read, because the stream wraps a plain array.
    /// </summary>
    public ByteArray UTFToByteArray(uint length)
    {
        if (length == 0)
        {
            return null;
        }
        
        try
        {
            byte[] bytes = m_Reader.ReadBytes((Int32)length);
            MemoryStream ms = new MemoryStream(bytes, 0, bytes.Length);
            ByteArray pZ = new ByteArray(ms);
            return pZ;
        }
        catch (Exception e)
        { CLogger.LogError(e.ToString()); }

        return null;  
    }

    public void clear()
    {
        m_Stream.Close();
        m_Reader.Close();
    }
    /// <summary>
    /// Closes the current stream and reader, then adopts WbArray's stream without copying. Unlike
    /// the constructor, it keeps that stream's position. An empty WbArray changes nothing.
    /// </summary>
    public void WriteByte2ReadByte(ByteArray WbArray)
    {
        if (WbArray.Length > 0)
        {
            clear();
            m_Stream = WbArray.m_Stream;
            Init();
        }
    }
}
