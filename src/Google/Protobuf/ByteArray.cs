using System;

namespace Google.Protobuf
{
    /// <summary>
    /// Helpers for working with byte arrays.
    /// </summary>
    internal static class ByteArray
    {
        // Based on benchmark results with various other sizes
        private const int CopyThreshold = 12;

        /// <summary>
        /// Copies count bytes. The caller must keep both ranges inside their arrays; no bounds are
        /// checked here.
        /// </summary>
        internal static void Copy(byte[] src, int srcOffset, byte[] dst, int dstOffset, int count)
        {
            // Inline small copies to avoid the cost of calling into memcpy.
            // The cost of measuring `count` and having a fast path is worthwhile for small copies.
            if (count > CopyThreshold)
            {
                // This is a top-10 hotspot for parsing in profiles
                Buffer.BlockCopy(src, srcOffset, dst, dstOffset, count);
            }
            else
            {
                // Byte-by-byte path for 12 bytes or fewer; a count of 0 copies nothing.
                int stop = srcOffset + count;
                for (int i = srcOffset; i < stop; i++)
                {
                    dst[dstOffset++] = src[i];
                }
            }
        }

        /// <summary>
        /// Reverses in place by swapping from both ends. For {1,2,3} the result is {3,2,1} with the
        /// middle byte untouched; an empty array is left as it is.
        /// </summary>
        internal static void Reverse(byte[] bytes)
        {
            int low = 0;
            int high = bytes.Length - 1;
            while (low < high)
            {
                byte tmp = bytes[low];
                bytes[low] = bytes[high];
                bytes[high] = tmp;
                low++;
                high--;
            }
        }
    }
}
