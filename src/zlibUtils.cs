/*
 * Inflates zlib data either into a byte array, growing the output buffer as needed, or straight
 * into a file through ZSectionDecomp.
 */
using System;
using UnityEngine;
using ComponentAce.Compression.Libs.zlib;
using ComponentAce.Compression.ZLib;

public static class zlibUtils
{
    const int Z_NO_FLUSH = 0;
    const int Z_STREAM_END = 1;

    public static byte[] DeCompress(byte[] b1, int off, int len)
    {
        int status;
        byte[] outByte = null;
        if (len <= 0)
            return outByte;

        int step;

        // Rounds len up to a multiple of 256 for both the first buffer and the growth step. For
        // len 300, (300 + 255) with the low byte cleared gives 512.
        int len2 = (int)((len + 0xff) & 0xffFFff00); //按256字节对齐
        step = len2; //下一步的大小

        outByte = new byte[len2];

        ZStream stream = new ZStream();
        stream.inflateInit();

        try
        {
            stream.next_in = b1;
            stream.next_in_index = (int)off;
            stream.avail_in = len;

            while (true)
            {
                // Each pass gives inflate only the region past what has already been written, one
                // step in size.
                stream.next_out = outByte;
                stream.next_out_index = (int)stream.total_out;
                stream.avail_out = step;

                status = stream.inflate(Z_NO_FLUSH);

                // Status 0 is zlib's Z_OK, so the loop goes on only while inflate makes normal
                // progress or reaches the stream end. Any other code leaves the loop, and the
                // exception below reports stream.msg.
                if (status != Z_NO_FLUSH && status != Z_STREAM_END)
                    break;

                if (status == Z_STREAM_END)
                {
                    Array.Resize<byte>(ref outByte, (int)stream.total_out);
                    return outByte;
                }

                len2 += step;
                Array.Resize<byte>(ref outByte, len2);
            }
        }
        finally
        {
            stream.inflateEnd();
            stream.free();
        }

        throw new ZStreamException("inflating: " + stream.msg);
    }

    public static bool DecompressThenSave(string path, byte[] b1, int off, int len)
    {
        try
        {
            System.IO.FileStream zip = new System.IO.FileStream(path, System.IO.FileMode.Create);
            ZSectionDecomp ds = new ZSectionDecomp(4096, zip);
            ds.Write(b1, off, len);
            ds.Finish();
            ds.Close();
            
            return true;

        }
        catch {
            return false;
        }
        

    }
}
