// Stand-in for SimpleFileBrowser's FileBrowser and FileBrowserHelpers (written for this project from
// its callers; not the library's code). The dialog is FileDialog: a path read from standard input.
using System.Collections;
using System.IO;

namespace SimpleFileBrowser
{
    public static class FileBrowser
    {
        public enum PickMode { Files, Folders, FilesAndFolders }

        public static bool Success { get; private set; }
        public static string[] Result { get; private set; }

        // Asks at once; the enumerator it gives is already finished, so a coroutine goes straight on.
        public static IEnumerator WaitForLoadDialog(PickMode pickMode, bool allowMultiSelection = false, string initialPath = null, string initialFilename = null, string title = "Load", string loadButtonText = "Select")
        {
            string path = FileDialog.Ask(title, new string[0]);
            Success = path != null;
            Result = Success ? new[] { path } : null;
            return Finished();
        }

        static IEnumerator Finished() { yield break; }
    }

    public static class FileBrowserHelpers
    {
        public static byte[] ReadBytesFromFile(string path) => File.ReadAllBytes(path);
    }
}
