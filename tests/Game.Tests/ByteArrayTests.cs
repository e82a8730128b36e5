/*
 * Tests for the byte readers and writers. A hand-built big-endian packet is read field by field
 * with ReadByteArray. The byte order is switched to little-endian by setting `type`, and reads
 * past the end are expected to throw. A reader built over a ByteArray shares that array's stream.
 * RemoveHead and ReInit change a ByteArray's stored bytes.
 */
using System;
using System.IO;
using System.Text;
using Xunit;

public class ByteArrayTests
{
    [Fact]
    public void ReadsBigEndianFieldsOfAPacketInOrder()
    {
        var utf = Encoding.UTF8.GetBytes("héllo");
        // Layout: int 00 00 01 02 = 258; short FF FE = -2 signed; long with high word 1 and low
        // word 2; then a two-byte length holding the UTF-8 byte count, which is 6 for "héllo"
        // since é takes two bytes.
        var bytes = new byte[] { 0x00, 0x00, 0x01, 0x02, 0xFF, 0xFE, 0, 0, 0, 1, 0, 0, 0, 2, 0, (byte)utf.Length };
        var all = new byte[bytes.Length + utf.Length + 1];
        // The string bytes follow the header, and a final byte of 7 is the boolean, which the test
        // expects to read as true.
        bytes.CopyTo(all, 0); utf.CopyTo(all, bytes.Length); all[all.Length - 1] = 7;

        var r = new ReadByteArray(all);
        Assert.Equal(258, r.ReadInt());
        Assert.Equal(-2, r.ReadShort());
        Assert.Equal((1L << 32) | 2L, r.ReadLong());
        Assert.Equal("héllo", r.ReadUTF());
        Assert.True(r.ReadBoolean());
    }

    [Fact]
    public void LittleEndianReadsFollowTheType()
    {
        var r = new ReadByteArray(new byte[] { 0x02, 0x01, 0x00, 0x00, 0xFE, 0xFF });
        // Read little-endian, 02 01 00 00 gives 0x00000102 = 258, and FE FF gives 0xFFFE = 65534
        // unsigned.
        r.type = ByteArray.Endian.Little_Endian;
        Assert.Equal(258, r.ReadInt());
        Assert.Equal((ushort)0xFFFE, r.ReadUnsignedShort());
    }

    [Fact]
    public void FloatIsReadBigEndianAndShortReadsThrow()
    {
        // 3F 80 00 00 is the IEEE 754 single for 1.0; only one byte is left afterwards, so a
        // four-byte int read is expected to throw.
        var r = new ReadByteArray(new byte[] { 0x3F, 0x80, 0x00, 0x00, 0x01 });
        Assert.Equal(1.0f, r.ReadFloat());
        Assert.Throws<IndexOutOfRangeException>(() => r.ReadInt());
    }

    [Fact]
    public void ReaderOverAWrittenArraySharesItsStreamFromTheStart()
    {
        var written = new ByteArray();
        written.m_Stream.Write(new byte[] { 0, 0, 0, 5, 9 }, 0, 5);
        // Writing left the stream at 5, yet the reader starts at 0; after one int the writer's own
        // Position is 4, so both share one stream.
        var r = new ReadByteArray(written);
        Assert.Equal(5, r.ReadInt());
        Assert.Equal(4, written.Position);

        // One byte (9) remains and comes back alone; a count of 0 is expected to give null, not an
        // empty array.
        var payload = r.UTFToByteArray(1);
        Assert.Equal(1, payload.Length);
        Assert.Null(r.UTFToByteArray(0));
    }

    [Fact]
    public void RemoveHeadDropsTheFirstBytesOnlyForCountsInRange()
    {
        var ba = new ByteArray();
        ba.m_Stream.Write(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 }, 0, 10);
        // Dropping 4 of 10 keeps 5 to 10; then counts of 0 and 7 (more than the 6 left) are
        // expected to change nothing.
        ba.RemoveHead(4);
        Assert.Equal(new byte[] { 5, 6, 7, 8, 9, 10 }, ba.m_Stream.ToArray());
        ba.RemoveHead(0);
        ba.RemoveHead(7);
        Assert.Equal(6, ba.Length);
    }

    [Fact]
    public void ReInitCopiesOnlyTheWrittenBytes()
    {
        var src = new ByteArray(64);
        src.m_Stream.Write(new byte[] { 1, 2, 3 }, 0, 3);
        var ba = new ByteArray();
        // The source was made with 64 as its argument but holds 3 written bytes, and only those 3
        // are copied; a null source leaves them in place.
        ba.ReInit(src);
        Assert.Equal(new byte[] { 1, 2, 3 }, ba.m_Stream.ToArray());
        ba.ReInit((ByteArray)null);
        Assert.Equal(3, ba.Length);
    }
}
