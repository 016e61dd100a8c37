/*
 * Defines result codes for file, folder and XML operations.
 */
namespace ZalbeVel
{
    public enum FileMgmtErrorCode
    {
        /// <summary>
        /// Has value 0, so a default-initialised code reads as None.
        /// </summary>
        None,
        InvalidInput,
        FileSaveError,
        FileOpenError,
        FileNotFound,
        XmlNodeNotFound,
        XmlAttribNotFound,
        FolderAlreadyExist,
        RenameFolderError,
        FileAlreadyExist,
        RenameFileError,
        FileCopyError,
        UserCancelled,
        /// <summary>
        /// Set explicitly to 99, apart from the implicit sequence 0 to 12.
        /// </summary>
        UndefinedIssue = 99,
    }
}
