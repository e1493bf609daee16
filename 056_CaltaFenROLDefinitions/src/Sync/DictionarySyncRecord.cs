/*
 * Plain mutable record holding an ID, a dictionary table code and a synced flag.
 */
using com.miletra.ufo.util;
using com.miletra.io;
using com.miletra.grid;
using CaltaFen.Nep;

namespace CaltaFen.ROL.Definitions.Sync
{
    public class DictionarySyncRecord
    {
        // 标识
        public int ID { get; set; }

        public string TableCode { get; set; } 
     
        public bool Synced { get; set; }
    }
}
