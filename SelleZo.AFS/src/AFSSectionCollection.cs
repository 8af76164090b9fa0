using System;
using System.Collections.Generic;

namespace SelleZo.AFS {
    /// <summary>
    /// Collection of Image sections, ordered by address
    /// </summary>
    public class AFSSectionCollection : List<AFSSection> {
        /// <summary>
        /// Adds a section to the collection
        /// </summary>
        public new void Add(AFSSection sec) {
            int maxAddress = sec.Address + sec.Length;

            for (int i = 0; i < Count; i++) {
                AFSSection testSec = this[i];
                int testMaxAddress = testSec.Address + testSec.Length;

                if (sec.Address >= testMaxAddress || maxAddress <= testSec.Address) continue;

                throw new Exception("Overlapping section already existed in section list.");
            }

            base.Add(sec);
            Sort(delegate(AFSSection x, AFSSection y) { return x.Address.CompareTo(y.Address); });
        }
    }
}
