using System;
using System.Collections.Generic;

namespace SelleZo.S3000
{
    /// <summary>
    /// Defines a collection of image sections, ordered by address.
    /// </summary>
    public class S3KSectionCollection : System.Collections.Generic.List<S3KSection>
    {
        /// <summary>
        /// Adds a section to the collection.
        /// </summary>
        public new void Add(S3KSection sec)
        {
            int maxAddress = sec.Address + sec.Length;

            for (int i = 0; i < Count; i++)
            {
                S3KSection testSec = this[i];
                int testMaxAddress = testSec.Address + testSec.Length;

                if (sec.Address >= testMaxAddress || maxAddress <= testSec.Address) continue;
                // tttttttttttt - test
                // ssssssssssss - secs
                if (sec.Address == testSec.Address && maxAddress == testMaxAddress)
                    throw new Exception("Section already exists in section list.");
                // tttttttttttt
                // ssssssss
                if (sec.Address == testSec.Address && maxAddress < testMaxAddress)
                    throw new Exception("Subset of section already existed in section list.");
                // tttttttttttt
                //     ssssssss
                if (sec.Address > testSec.Address && maxAddress == testMaxAddress) 
                    throw new Exception("Superset of section already existed in section list.");
                // tttttttttttt
                //    ssssssssssss
                if (sec.Address > testSec.Address && maxAddress > testMaxAddress)
                    throw new Exception("Overlapping section already existed in section list.");
                //    tttttttttttt
                // ssssssssssss
                if (sec.Address < testSec.Address && maxAddress < testMaxAddress)
                    throw new Exception("Overlapping section already existed in section list.");
                throw new Exception("Overlapping section already existed in section list.");
            }

            base.Add(sec);
            Sort(delegate(S3KSection x, S3KSection y) { return x.Address.CompareTo(y.Address); });
        }

        public byte[] GetChecksumData(int start, int end)
        {
            System.IO.MemoryStream mem = new System.IO.MemoryStream();
            foreach (S3KSection sec in this)
            {
                int delta = sec.Address - start;
                if (sec.Address < start || delta >= 0 && delta + sec.Length + 4 < mem.Position)
                {
                    // Adjust out of bounds addresses, such as EEPROM...etc...etc.
                    delta = (int)mem.Position;
                }

                if (delta < 0 || (delta < mem.Position)) continue;
                
                // Align to defined position.
                mem.Write(new byte[delta - mem.Position], 0, delta - (int)mem.Position);

                // If we run past the end of the data.
                if ((end -start) < delta)
                    throw new Exception("Checksum address is out of bounds.");

                byte[] dataIn = sec.GetChecksumData(0, (sec.Address + sec.Length) < end ? sec.Length : (end - sec.Address));
                // The section's checksum data ends in 4 spare bytes that are not part of the image.
                mem.Write(dataIn, 0, dataIn.Length - 4);
            }

            if (mem.Position != (end - start))
            {
                mem.Write(new byte[end - start - mem.Position], 0, (int)(end-start-mem.Position));
            }

            byte[] rslt = mem.ToArray();
            mem.Close();
            return rslt;
        }
    }
}
