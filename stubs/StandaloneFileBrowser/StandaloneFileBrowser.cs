// Stand-in for SFB's StandaloneFileBrowser and ExtensionFilter (written for this project from its
// callers; not the library's code). The dialog is SimpleFileBrowser.FileDialog: a path read from
// standard input.
using System;
using System.Linq;

namespace SFB
{
    public struct ExtensionFilter
    {
        public string[] Extensions;

        public ExtensionFilter(string filterName, params string[] filterExtensions) { Extensions = filterExtensions; }
    }

    public static class StandaloneFileBrowser
    {
        // Answers at once: the chosen path, or an empty array when the dialog is cancelled.
        public static void OpenFilePanelAsync(string title, string directory, ExtensionFilter[] extensions, bool multiselect, Action<string[]> cb)
        {
            string path = SimpleFileBrowser.FileDialog.Ask(title, (extensions ?? new ExtensionFilter[0]).SelectMany(f => f.Extensions).ToArray());
            cb(path != null ? new[] { path } : new string[0]);
        }
    }
}
