using System;
using System.IO;

//エンディアン		ビッグエンディアン・リトルエンディアン
//	マルチバイト整数はバイト列のどちらから順に置くかの順序
//ビックエンディアン(Big Endian)
//	後ろから順に入れる → 頭に、最上位バイトを置く
//リトルエンディアン(Little Endian)
//	前から順に入れる → 頭に、最下位バイトを置く

//ビック:最上位バイトが[0],リトル:最下位バイトが[0]

public class ByteArray
{
    public System.IO.MemoryStream m_Stream;//The MemoryStream object that provides the underlying storage for the ByteArray.

    public enum Endian
    {
        Big_Endian = 0, Little_Endian = 1,
    };


    /// <summary>
    /// Only the integer reads in ReadByteArray consult this. ReadFloat and ReadDouble ignore it.
    /// </summary>
    public Endian type = Endian.Big_Endian;



    public ByteArray()
    {
        m_Stream = new MemoryStream();
        Init();
    }

    //initialise with user specified capacity
    public ByteArray(Int32 capacity)
    {
        m_Stream = new MemoryStream(capacity);
        Init();
    }

    public ByteArray(MemoryStream ms)
    {
        m_Stream = ms;
        Init();
    }

    public ByteArray(System.Byte[] buffer)
    {
        m_Stream = new MemoryStream(buffer);
        Init();
    }

    public static int MAX_MSG_LEN = 2048;


    public void ReInit()
    {
        if (m_Stream != null)
        {
            (m_Stream as IDisposable).Dispose();
            m_Stream = null;
        }

        m_Stream = new MemoryStream();

    }

    /// <summary>
    /// A null ba leaves the current stream untouched. Afterwards Position sits at the end of the
    /// copied data.
    /// </summary>
    public void ReInit(ByteArray ba)
    {
        if (ba == null)
        {
            return;
        }
        if (m_Stream != null)
        {
            (m_Stream as IDisposable).Dispose();
            m_Stream = null;
        }
        m_Stream = new MemoryStream();

        // Buffer is the whole internal array, which can be longer than Length, so only Length
        // bytes are copied. GetBuffer throws for a ByteArray built over a caller's byte array.
        m_Stream.Write(ba.Buffer, 0, ba.Length);
    }

    // virtual methods that can be overriden by deriving classes
    public virtual void Init() { }


    //properties

    //get length of the stream
    //return length in bytes
    public int Length { get { return (int)m_Stream.Length; } }
    //get or set the position in the stream
    public int Position { get { return (int)m_Stream.Position; } set { m_Stream.Position = value; } }
    //retruned type is System.Byte[]
    //gets the underlying buffer of the stream
    public byte[] Buffer { get { return m_Stream.GetBuffer(); } }
    internal MemoryStream MemoryStream { get { return m_Stream; } }

    // some helper methods
    int Power_of_two(int x)
    {
        // Rounds up to the next power of two by smearing the top set bit rightwards. For example,
        // 5 becomes 7 and then 8, 8 is returned as is, and 0 gives 1.
        if (x > 0 && (x & (x - 1)) == 0) // If x is a positive power of 2, return x
        {
            return x;
        }

        x |= (x >> 1);

        x |= (x >> 2);
        x |= (x >> 4);
        x |= (x >> 8);
        x |= (x >> 16);
        return x + 1;
    }

    /// <summary>
    /// Drops the first count bytes and keeps the old capacity; 10 bytes with count 4 leave 6.
    /// Counts outside 1..Length do nothing. Position ends after the remaining data.
    /// </summary>
    public void RemoveHead(int count)
    {
        if (count > 0 && count <= Length)
        {
            int _nCapacity = m_Stream.Capacity;

            byte[] pBinary = m_Stream.ToArray();
            (m_Stream as IDisposable).Dispose();
            m_Stream = null;

            try
            {
                m_Stream = new MemoryStream(_nCapacity);
                m_Stream.Write(pBinary, count, pBinary.Length - count);
            }
            catch (System.Exception e)
            {
                CLogger.Log(e.ToString());
            }

        }
    }

}
