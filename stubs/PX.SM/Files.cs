// Stand-in for the host framework: the stored files (PX.SM) that the customization uses: the
// uploaded file passed through the session and the screen that saves it.
// Written from the callers in src/; not the host's own source.
using System;
using PX.Data;

namespace PX.SM
{
    /// <summary>An uploaded file: its identifier, name and contents.</summary>
    public class FileInfo
    {
        public FileInfo(Guid uid, string name, string comment, byte[] data)
        {
            UID = uid;
            Name = name;
            BinData = data;
        }

        public Guid? UID { get; set; }
        public string Name { get; set; }
        public byte[] BinData { get; set; }
    }

    /// <summary>A stored file.</summary>
    [Serializable]
    public class UploadFile : PXBqlTable, IBqlTable
    {
        [PXDBGuid(IsKey = true)]
        public virtual Guid? FileID { get; set; }

        [PXDBString(255, IsUnicode = true)]
        public virtual string Name { get; set; }

        [PXDBBinary]
        public virtual byte[] Data { get; set; }
    }

    /// <summary>What saving a file does when a file of that name exists.</summary>
    public enum FileExistsAction
    {
        CreateVersion
    }

    /// <summary>The screen that stores files.</summary>
    public class UploadFileMaintenance : PXGraph<UploadFileMaintenance>
    {
        public PXSelect<UploadFile> Files;

        /// <summary>Stores the file's identifier, name and contents as a new row and saves it.</summary>
        public bool SaveFile(FileInfo file, FileExistsAction action)
        {
            if (file == null) throw new ArgumentNullException(nameof(file));
            var row = new UploadFile
            {
                FileID = file.UID,
                Name = file.Name,
                Data = file.BinData
            };
            Files.Insert(row);
            Actions.PressSave();
            return true;
        }
    }
}
