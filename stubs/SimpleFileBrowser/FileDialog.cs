// The file dialog that the SimpleFileBrowser and StandaloneFileBrowser stand-ins share (written for
// this project): it prints its title and extensions and reads the chosen path from the next line of
// standard input (Console.In; a test feeds it with Console.SetIn).
using System;
using System.IO;
using System.Linq;

namespace SimpleFileBrowser
{
    public static class FileDialog
    {
        // The path when the line names an existing file with one of the extensions (any extension
        // when none are given), else null: an empty line or anything else cancels.
        public static string Ask(string title, string[] extensions)
        {
            Console.WriteLine("File dialog: " + title + " [" + string.Join(", ", extensions) + "]");
            string path = Console.In.ReadLine()?.Trim();
            if (string.IsNullOrEmpty(path) || !File.Exists(path)) return null;
            string ext = Path.GetExtension(path).TrimStart('.');
            if (extensions.Length > 0 && !extensions.Any(e => e == "*" || string.Equals(e.TrimStart('.'), ext, StringComparison.OrdinalIgnoreCase))) return null;
            return path;
        }
    }
}
