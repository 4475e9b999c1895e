// Stand-in for the SimpleFileBrowser package (its old single-selection API): a dialog stays open,
// its WaitFor... routine yielding, until the host's script answers it; an answer given before the
// dialog opens closes it at once; a second dialog while one is open is refused.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SimpleFileBrowser
{
    public static class FileBrowser
    {
        static readonly Queue<(bool ok, string path)> early = new Queue<(bool, string)>();

        public static bool Success { get; private set; }
        public static string Result { get; private set; }
        public static bool IsOpen { get; private set; }

        internal static void Reset()
        {
            early.Clear();
            IsOpen = Success = false;
            Result = null;
        }

        internal static void Answer(bool ok, string path)
        {
            if (!IsOpen)
            {
                early.Enqueue((ok, path));
                return;
            }
            Close(ok, path);
        }

        static void Close(bool ok, string path)
        {
            IsOpen = false;
            Success = ok;
            Result = ok ? path : null;
            Engine.Out.WriteLine(ok ? "[dialog] chose " + path : "[dialog] cancelled");
        }

        public static IEnumerator WaitForLoadDialog(bool folderMode, string initialPath, string title, string loadButtonText) =>
            Wait("load", title);

        public static IEnumerator WaitForSaveDialog(bool folderMode, string initialPath, string title, string saveButtonText) =>
            Wait("save", title);

        static IEnumerator Wait(string kind, string title)
        {
            if (IsOpen)
            {
                Debug.LogError("FileBrowser: a dialog is already open");
                yield break;
            }
            IsOpen = true;
            Engine.Out.WriteLine("[dialog] " + kind + ": " + title);
            if (early.Count > 0)
            {
                var (ok, path) = early.Dequeue();
                Close(ok, path);
            }
            while (IsOpen) yield return null;
        }
    }
}
