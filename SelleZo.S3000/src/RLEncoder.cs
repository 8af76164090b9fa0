/*
 * Run-length codec for section data. Each encoded record starts with a control byte. A value above
 * 128 means the next byte repeats (control - 127) times; a value from 0 to 128 means (control + 1)
 * literal bytes follow. Encode and GetReducedDataLen run the same scan, one writing records and
 * the other only adding up their sizes, so they must be changed together. The image writer uses
 * the computed size to lay out file offsets before Encode runs.
 */
namespace SelleZo.S3000
{
    class RLEncoder
    {
        /// <summary>
        /// A run holds 2 to MAX_RUN bytes and is stored as control 127 + length, which gives 129 to
        /// 255. A literal record holds 1 to MAX_LIT + 1 = 129 bytes and is stored as length - 1.
        /// </summary>
        const int MAX_RUN = 127 + 1;
        const int MAX_LIT = 128;

        /// <summary>
        /// Returns the number of bytes a buffer will encode into.
        /// </summary>
        public static int GetReducedDataLen(byte[] data, int offset, int count)
        {
            // charConst counts how many times lastChar has repeated so far. litStart marks the
            // first byte not yet covered by a counted record.
            int charIndex = 0;
            int charConst = 0;
            int litStart = 0;
            int totalCount = 0;

            // The first byte is read before the loop, so the array must hold a byte at offset even
            // when count is 0.
            byte lastChar = data[offset + charIndex];
            while (charIndex < count)
            {
                byte currChar = data[offset + charIndex];
                if (currChar == lastChar)
                {
                    if (charConst == 1)
                    {
                        // A second equal byte closes the pending literal before it. Its L =
                        // charIndex - litStart - 1 bytes cost L plus one control byte per started
                        // 129, which (L + 128) / 129 computes; L = 0 adds nothing.
                        totalCount += (charIndex - litStart - 1) + (charIndex - litStart - 1 + MAX_LIT) / (MAX_LIT + 1);
                        litStart = charIndex - 1;
                    }

                    // A full run of 128 is closed as a 2-byte record, and the current byte starts
                    // a new run.
                    if (charConst == MAX_RUN)
                    {
                        totalCount += 2;
                        lastChar = currChar;
                        charConst = 1;
                        litStart = charIndex;
                    }
                    else
                    {
                        charConst++;
                    }
                }
                else
                {
                    if (charConst > 1)
                    {
                        totalCount += 2;
                        lastChar = currChar;
                        charConst = 1;
                        litStart = charIndex;
                    }
                    else
                    {
                        lastChar = currChar;
                    }
                }
                charIndex++;
            }

            if (charConst > 1)
            {
                totalCount += 2;
            }
            else
            {
                // Counts the trailing literal bytes from litStart to the end in the same way.
                totalCount += (charIndex - litStart) + (charIndex - litStart + MAX_LIT) / (MAX_LIT + 1);
            }

            return totalCount;
        }

        public static byte[] Encode(byte[] data, int offset, int count)
        {
            System.IO.MemoryStream mem = new System.IO.MemoryStream();

            int charIndex = 0;
            int charConst = 0;
            int litStart = 0;

            byte lastChar = data[offset + charIndex];
            // Example: the bytes A A A B C encode as 130 'A' 1 'B' 'C'. B closes the run of three
            // A's as 127 + 3, and the trailing B C become a literal of 2 with control 1.
            while (charIndex < count)
            {
                byte currChar = data[offset + charIndex];
                if (currChar == lastChar)
                {
                    if (charConst == 1)
                    {
                        // A literal longer than 129 bytes goes out first as full 129-byte chunks
                        // with control 128.
                        while ((charIndex - litStart - 2) > MAX_LIT)
                        {
                            byte b = (byte)MAX_LIT;
                            mem.WriteByte(b);
                            mem.Write(data, offset + litStart, MAX_LIT + 1);
                            litStart += MAX_LIT + 1;
                        }

                        // If the run began right at litStart, there are no pending literal bytes
                        // to write.
                        if (charIndex - 1 != litStart)
                        {
                            byte b = (byte)(charIndex - litStart - 2);
                            mem.WriteByte(b);
                            mem.Write(data, offset + litStart, charIndex - litStart - 1);
                        }

                        // The run starts at the previous byte, which was the first of the equal
                        // pair.
                        litStart = charIndex - 1;
                    }

                    if (charConst == MAX_RUN)
                    {
                        // 127 + 128 = 255, the largest run control value.
                        mem.WriteByte((byte)(MAX_LIT - 1 + charConst));
                        mem.WriteByte(lastChar);

                        charConst = 1;
                        lastChar = currChar;
                        litStart = charIndex;
                    }
                    else
                    {
                        charConst++;
                    }
                }
                else
                {
                    // Only a real run of 2 or more is flushed when the byte changes. After a
                    // single byte the scan simply stays in literal mode.
                    if (charConst > 1)
                    {
                        mem.WriteByte((byte)(MAX_LIT - 1 + charConst));
                        mem.WriteByte(lastChar);

                        charConst = 1;
                        lastChar = currChar;

                        litStart = charIndex;
                    }
                    else
                    {
                        lastChar = currChar;
                    }
                }
                charIndex++;
            }

            if (charConst > 1)
            {
                mem.WriteByte((byte)(MAX_LIT - 1 + charConst));
                mem.WriteByte(lastChar);
            }
            else
            {
                // Writes the literal bytes left after the last run, split the same way into
                // 129-byte chunks and a final shorter one.
                while (((charIndex - litStart - 1) * charConst) > MAX_LIT)
                {
                    mem.WriteByte((byte)MAX_LIT);
                    mem.Write(data, offset + litStart, MAX_LIT + 1);
                    litStart += MAX_LIT + 1;
                }

                if (charIndex != litStart)
                {
                    mem.WriteByte((byte)(charIndex - litStart - 1));
                    mem.Write(data, offset + litStart, charIndex - litStart);
                }
            }
            byte[] rslt = mem.ToArray();
            mem.Close();

            return rslt;
        }
        
        /// <summary>
        /// Reads records until count encoded bytes have been used. A run record takes 2 bytes; a
        /// literal record takes its control value plus 2.
        /// </summary>
        public static byte[] Decode(byte[] data, int offset, int count)
        {
            System.IO.MemoryStream mem = new System.IO.MemoryStream();

            int charIndex = 0;
            while (charIndex < count)
            {
                byte len = data[offset + charIndex];
                if (len > MAX_LIT)
                {
                    // Control 130 gives 130 - 128 + 1 = 3 copies.
                    int charCount = len - MAX_LIT + 1;
                    byte track = data[offset + (charIndex + 1)];
                    for (int i = 0; i < charCount; i++)
                    {
                        mem.WriteByte(track);
                    }
                    charIndex += 2;
                }
                else
                {
                    // Control 1 copies the next 2 bytes.
                    mem.Write(data, offset + (charIndex + 1), len + 1);
                    charIndex += len + 2;
                }
            }

            byte[] rslt = mem.ToArray();
            mem.Close();
            return rslt;
        }
    }
}
