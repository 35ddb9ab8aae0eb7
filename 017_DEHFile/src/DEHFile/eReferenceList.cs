namespace DEHFile
{
    /// <summary>
    /// The lists of parameter references an xDEH file gives: all of its parameters or the changed
    /// ones, in the order of the file or of its upload or download menu.
    /// </summary>
    public enum eReferenceList
    {
        AllParameters,
        ChangedParameters,
        UploadMenu_AllParameters,
        UploadMenu_ChangedParameters,
        DownloadMenu_AllParameters,
        DownloadMenu_ChangedParameters
    }
}
