/*
 * Describes one file on disk — its Id (the name without extension), its name, full path, length
 * and creation time — and acts on it. It can open a read/write stream, rename the file in its own
 * folder, delete it or read all its bytes. Length and CreatedOn are set at construction and are
 * not refreshed by Rename or by writes.
 */
using System;
using System.IO;
namespace IxveTec.Providers
{
    public class FileSystemStorageItem
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public long Length { get; set; }
        public string FullName { get; set; }
        public DateTime CreatedOn { get; set; }

        public Stream OpenFileStream()
        {
            return File.Open(FullName, FileMode.Open, FileAccess.ReadWrite);
        }

        public void Rename(string newName)
        {
            // Uses the fixed ".entry" extension when the new name has no dot.
            newName = newName + (newName.IndexOf(".") >= 0 ? "" : ".entry");

            string newFullName = Path.Combine(Path.GetDirectoryName(FullName), newName);
            // Clears a different file already at the target path so File.Move does not fail on an
            // existing destination.
            if (File.Exists(newFullName) && newFullName != FullName)
            {
                File.Delete(newFullName);
            }

            File.Move(FullName, newFullName);

            FullName = newFullName;
            // Id and Name are derived again so lookups by id see the new name.
            Id = Path.GetFileNameWithoutExtension(FullName);
            Name = Path.GetFileName(FullName);
        }

        public void Delete()
        {
            File.Delete(FullName);
        }

        public FileSystemStorageItem(string fullName, DateTime createdOn, long length)
        {
            this.Id = Path.GetFileNameWithoutExtension(fullName);
            this.Name = Path.GetFileName(fullName);
            this.FullName = fullName;
            this.Length = length;
            this.CreatedOn = createdOn;
        }

        public byte[] ReadToEnd()
        {
            byte[] result = null;

            using (Stream fileStream = this.OpenFileStream())
            {
                // The buffer is sized from the stream's length at open time.
                result = new byte[fileStream.Length];
                fileStream.Read(result, 0, result.Length);
            }
            return result;
        }
    }
}
