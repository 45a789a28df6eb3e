/*
 * Turns each registered manager into a Block holding its version and the bytes its save callback
 * wrote, keyed by manager id, and writes the whole map to the file in one pass. Loading reads the
 * map back and hands each block, through a BinaryReader of its own, to the manager's load
 * callback. Partial saves read the file first so the other blocks survive; nothing is kept between
 * calls.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace BelmeZa
{
    /// <summary>
    /// Save back end over files. A file holds one block per manager registered on it: the manager
    /// id, the version its data was written with, and the bytes its save callback wrote. Loading
    /// hands each manager its own block and that version.
    /// </summary>
    public class FileSaveLoadMethods : ISaveLoadMethods
    {
        /// <summary>
        /// One manager's entry, held in memory between reading and writing the file; the manager id
        /// is the dictionary key, not a field.
        /// </summary>
        private class Block
        {
            public int m_Version;
            public byte[] m_Data;
        }

        /// <summary>
        /// Builds every block before opening the file, so a registration without a save callback
        /// returns SaveFunctionNull with the file untouched; blocks of managers no longer
        /// registered are not carried over.
        /// </summary>
        public ESaveResult SaveToFile(string aPath, List<SaveMethodGlobal.RegistrationInfo> aRegsData)
        {
            var lBlocks = new Dictionary<string, Block>();
            foreach (SaveMethodGlobal.RegistrationInfo lReg in aRegsData)
            {
                if (lReg.m_SaveFunction == null)
                {
                    return ESaveResult.SaveFunctionNull;
                }
                // Indexing rather than Add lets a repeated manager id pass, the later
                // registration's block winning.
                lBlocks[lReg.m_ManagerId] = SaveBlock(lReg);
            }
            return WriteBlocks(aPath, lBlocks);
        }

        /// <summary>
        /// Rewrites the given manager's block and keeps the others already in the file.
        /// </summary>
        public ESaveResult SavePartialToFile(string aPath, string aManagerId, List<SaveMethodGlobal.RegistrationInfo> aRegsData)
        {
            SaveMethodGlobal.RegistrationInfo lReg = aRegsData.Find(aX => aX.m_ManagerId == aManagerId);
            if (lReg == null || lReg.m_SaveFunction == null)
            {
                return ESaveResult.SaveFunctionNull;
            }

            Dictionary<string, Block> lBlocks;
            try
            {
                // A missing file starts an empty map, so the first partial save makes a file with
                // just this block; a file that cannot be parsed gives ReadFileError and is not
                // overwritten.
                lBlocks = File.Exists(aPath) ? ReadBlocks(aPath) : new Dictionary<string, Block>();
            }
            catch (Exception)
            {
                return ESaveResult.ReadFileError;
            }
            lBlocks[aManagerId] = SaveBlock(lReg);
            return WriteBlocks(aPath, lBlocks);
        }

        public ELoadResult LoadFromFile(string aPath, List<SaveMethodGlobal.RegistrationInfo> aRegsData)
        {
            return Load(aPath, aRegsData, null);
        }

        public ELoadResult LoadPartialFromFile(string aPath, string aManagerId, List<SaveMethodGlobal.RegistrationInfo> aRegsData)
        {
            return Load(aPath, aRegsData, aManagerId);
        }

        public EFileExistsResult FileExists(string aPath, List<SaveMethodGlobal.RegistrationInfo> aRegsData)
        {
            return File.Exists(aPath) ? EFileExistsResult.FileExists : EFileExistsResult.FileNotFound;
        }

        public EDeleteResult DeleteFile(string aPath, List<SaveMethodGlobal.RegistrationInfo> aRegsData)
        {
            if (!File.Exists(aPath))
            {
                return EDeleteResult.FileNotFound;
            }
            File.Delete(aPath);
            return EDeleteResult.Success;
        }

        /// <summary>
        /// A null aManagerId loads every manager. A manager with no block in the file is left as
        /// it is; a block that cannot be read, or a load callback that throws, gives ReadFileError.
        /// </summary>
        private ELoadResult Load(string aPath, List<SaveMethodGlobal.RegistrationInfo> aRegsData, string aManagerId)
        {
            if (!File.Exists(aPath))
            {
                return ELoadResult.FileNotFound;
            }
            try
            {
                Dictionary<string, Block> lBlocks = ReadBlocks(aPath);
                foreach (SaveMethodGlobal.RegistrationInfo lReg in aRegsData)
                {
                    Block lBlock;
                    // Registrations without a load callback are skipped, as are those filtered out
                    // by aManagerId.
                    if ((aManagerId != null && lReg.m_ManagerId != aManagerId) || lReg.m_LoadFunction == null
                        || !lBlocks.TryGetValue(lReg.m_ManagerId, out lBlock))
                    {
                        continue;
                    }
                    // Each callback reads only its own bytes, so reading past its block ends in
                    // EndOfStreamException, caught below, instead of running into the next
                    // manager's data.
                    using (var lReader = new BinaryReader(new MemoryStream(lBlock.m_Data)))
                    {
                        lReg.m_LoadFunction(lReader, lBlock.m_Version);
                    }
                }
            }
            catch (Exception)
            {
                // Callbacks run before the failure have already taken their data; nothing is
                // rolled back.
                return ELoadResult.ReadFileError;
            }
            return ELoadResult.Success;
        }

        private static Block SaveBlock(SaveMethodGlobal.RegistrationInfo aReg)
        {
            var lStream = new MemoryStream();
            using (var lWriter = new BinaryWriter(lStream))
            {
                aReg.m_SaveFunction(lWriter);
            }
            // ToArray is read after the writer is disposed, which flushes and closes the stream;
            // MemoryStream.ToArray still works on a closed stream.
            return new Block { m_Version = aReg.m_Version, m_Data = lStream.ToArray() };
        }

        private static Dictionary<string, Block> ReadBlocks(string aPath)
        {
            var lBlocks = new Dictionary<string, Block>();
            using (var lReader = new BinaryReader(File.OpenRead(aPath)))
            {
                // Layout read here and written by WriteBlocks: an Int32 block count, then per
                // block the id as a length-prefixed string, the Int32 version, the Int32 data
                // length and the data. One manager "Inv" with 3 data bytes gives 4 + 1 + 3 + 4 + 4
                // + 3 = 19 bytes.
                int lCount = lReader.ReadInt32();
                for (int i = 0; i < lCount; i++)
                {
                    string lManagerId = lReader.ReadString();
                    int lVersion = lReader.ReadInt32();
                    byte[] lData = lReader.ReadBytes(lReader.ReadInt32());
                    lBlocks[lManagerId] = new Block { m_Version = lVersion, m_Data = lData };
                }
            }
            return lBlocks;
        }

        private static ESaveResult WriteBlocks(string aPath, Dictionary<string, Block> aBlocks)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(aPath));
            }
            catch (Exception)
            {
                return ESaveResult.CreateDirectoryError;
            }
            try
            {
                // File.Create truncates an existing file, so the new map replaces the whole old
                // content.
                using (var lWriter = new BinaryWriter(File.Create(aPath)))
                {
                    lWriter.Write(aBlocks.Count);
                    foreach (KeyValuePair<string, Block> lPair in aBlocks)
                    {
                        lWriter.Write(lPair.Key);
                        lWriter.Write(lPair.Value.m_Version);
                        lWriter.Write(lPair.Value.m_Data.Length);
                        lWriter.Write(lPair.Value.m_Data);
                    }
                }
            }
            catch (Exception)
            {
                return ESaveResult.WriteFileError;
            }
            return ESaveResult.Success;
        }
    }
}
