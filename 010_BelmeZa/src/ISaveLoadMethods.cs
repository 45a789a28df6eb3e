/*
 * Contract for the storage back end that SaveMethodGlobal forwards each file operation to, given a
 * resolved file path and that file's registration list.
 */
using System.Collections.Generic;

namespace BelmeZa
{
    public interface ISaveLoadMethods
    {
        ESaveResult SaveToFile(string aPath, List<SaveMethodGlobal.RegistrationInfo> aRegsData);
        /// <summary>
        /// The partial variants also receive a manager id that picks one registration out of the
        /// list.
        /// </summary>
        ESaveResult SavePartialToFile(string aPath, string aManagerId, List<SaveMethodGlobal.RegistrationInfo> aRegsData);

        ELoadResult LoadFromFile(string aPath, List<SaveMethodGlobal.RegistrationInfo> aRegsData);
        ELoadResult LoadPartialFromFile(string aPath, string aManagerId, List<SaveMethodGlobal.RegistrationInfo> aRegsData);

        EFileExistsResult FileExists(string aPath, List<SaveMethodGlobal.RegistrationInfo> aRegsData);
        EDeleteResult DeleteFile(string aPath, List<SaveMethodGlobal.RegistrationInfo> aRegsData);
    }
}
