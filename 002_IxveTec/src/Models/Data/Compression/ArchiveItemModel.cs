/*
 * Stores an archive entry's key and byte size and compares items by both values, with a hash built
 * from the same two fields so that equal items hash alike.
 */
using System;
using System.Collections.Generic;

namespace IxveTec.Models.Data.Compression {
    public class ArchiveItemModel {
        public string Key { get; private set; } // Item's key in archive
        public long Size { get; private set; } // Item's size in bytes

        public ArchiveItemModel(string key, long size) {
            Key = key;
            Size = size;
        }

        public override bool Equals(object obj) {
            ArchiveItemModel a = obj as ArchiveItemModel;
            //Check for null and type.
            if ((a == null)) {
                return false;
            } else {
                // Ordinal, case-sensitive match; a null Key on this item throws here.
                if (Key.Equals(a.Key)) {
                    return Size.Equals(a.Size);
                } else {
                    return false;
                }
            }
        }

        public override int GetHashCode() {
            var hashCode = -514933400;
            // Each field is folded in by multiplying the running value and adding the field's
            // hash, and overflow wraps in the default unchecked context; a null Key hashes to 0.
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Key);
            hashCode = hashCode * -1521134295 + Size.GetHashCode();
            return hashCode;
        }
    }
}
