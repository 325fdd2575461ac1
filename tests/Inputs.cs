/*
 * Test helpers that put throwaway inputs on disk and drive a PBForm without a real mouse or
 * keyboard. Tests first create a private folder and write text exports or synthetic library files
 * into it. They then hand the paths to the form's drop handler and read the outcome back through
 * control lookups, menu items, the status bar and reflection on non-public members. Any step that
 * may open a modal window is wrapped in Answering, so the test does not block on it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using PBExtrAndAssessment;

// The tests share static state (CommonFileStruct.ExtractFiles) and one display.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Writes the inputs the tests measure, with CRLF line ends as PowerBuilder saves them, and
/// reaches the window's parts the way a user's clicks do.
/// </summary>
static class Inputs
{
    public static string NewFolder()
    {
        // The "N" format gives 32 hex digits with no hyphens, so each call returns a new, empty
        // folder. Nothing here deletes these folders.
        string folder = Path.Combine(Path.GetTempPath(), "pbm_" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    public static string Write(string folder, string name, params string[] lines)
    {
        string path = Path.Combine(folder, name);
        // Every line ends with CRLF, including the last. Three lines "a", "b", "c" become
        // "a\r\nb\r\nc\r\n".
        File.WriteAllText(path, string.Join("\r\n", lines) + "\r\n");
        return path;
    }

    /// <summary>
    /// A library in the block layout that CollectingPBInfo.ReadPbl reads: header, FRE* block,
    /// one NOD* block of ENT* entries, then chained 512-byte DAT* blocks.
    /// </summary>
    public static string WritePbl(string folder, string name, bool unicode, params (string name, string text)[] objects)
    {
        Encoding enc = unicode ? Encoding.Unicode : Encoding.ASCII;
        // Data blocks start after the header, the 512-byte FRE* block and 3072 bytes reserved for
        // NOD*. That puts them at 512+512+3072 = 4096 for ANSI and at 1024+3584 = 4608 for
        // Unicode.
        int header = unicode ? 1024 : 512, dataAt = header + 512 + 3072;
        var entries = new List<byte>();
        var blocks = new List<byte[]>();
        foreach (var (objName, text) in objects)
        {
            byte[] payload = enc.GetBytes(text);
            // The blocks of all objects are laid end to end, so an object's first block follows
            // every block written before it.
            int first = dataAt + blocks.Count * 512;
            // Each DAT* block has 10 header bytes: the tag, the next-block offset and the length.
            // That leaves 502 payload bytes per block, so a 1200-byte payload fills blocks of 502,
            // 502 and 196 bytes.
            for (int pos = 0; pos < payload.Length; pos += 502)
            {
                int len = Math.Min(502, payload.Length - pos);
                // Points to the absolute offset of the block about to be added after this one,
                // hence Count + 1, since this block is not yet in the list. The last block of an
                // object stores 0.
                int next = pos + len < payload.Length ? dataAt + (blocks.Count + 1) * 512 : 0;
                byte[] block = new byte[512];
                Encoding.ASCII.GetBytes("DAT*").CopyTo(block, 0);
                BitConverter.GetBytes(next).CopyTo(block, 4);
                BitConverter.GetBytes((short)len).CopyTo(block, 8);
                Array.Copy(payload, pos, block, 10, len);
                blocks.Add(block);
            }
            // The name is null-terminated in the library's encoding. Its stored length counts the
            // terminator, so "a.srw" takes 6 bytes in ANSI and 12 in Unicode.
            byte[] nameBytes = enc.GetBytes(objName + "\0");
            entries.AddRange(Encoding.ASCII.GetBytes("ENT*"));
            // After the ASCII ENT* tag comes a four-character tag in the library encoding. Then
            // follow the first-block offset, the payload size in bytes, a zeroed int, a zeroed
            // short and the name length.
            entries.AddRange(enc.GetBytes("0600"));
            entries.AddRange(BitConverter.GetBytes(first));
            entries.AddRange(BitConverter.GetBytes(payload.Length));
            entries.AddRange(BitConverter.GetBytes(0));
            entries.AddRange(BitConverter.GetBytes((short)0));
            entries.AddRange(BitConverter.GetBytes((short)nameBytes.Length));
            entries.AddRange(nameBytes);
        }
        // Bytes not written below stay zero, including the rest of the header, FRE* and NOD*
        // areas.
        byte[] file = new byte[dataAt + blocks.Count * 512];
        Encoding.ASCII.GetBytes("HDR*").CopyTo(file, 0);
        Encoding.ASCII.GetBytes("FRE*").CopyTo(file, header);
        Encoding.ASCII.GetBytes("NOD*").CopyTo(file, header + 512);
        // Entries start 32 bytes into the NOD* block and must fit in the 3040 bytes left before
        // dataAt. Blocks copied afterwards would overwrite anything past that.
        entries.ToArray().CopyTo(file, header + 512 + 32);
        for (int i = 0; i < blocks.Count; i++)
            blocks[i].CopyTo(file, dataAt + i * 512);
        string path = Path.Combine(folder, name);
        File.WriteAllBytes(path, file);
        return path;
    }

    public static void Drop(PBForm form, params string[] paths)
    {
        // Calls the form's drop handler directly with a FileDrop data object, so no real drag
        // operation takes place.
        form.lv_inputFilesAndFolders_DragDrop(form, new DragEventArgs(new DataObject(DataFormats.FileDrop, paths), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));
    }

    /// <summary>
    /// Searches nested controls too. Single throws unless exactly one control carries that name.
    /// </summary>
    public static T Find<T>(Form form, string name) where T : Control => (T)form.Controls.Find(name, true).Single();

    public static string Status(Form form) => Find<StatusStrip>(form, "tsStatusBar").Items["tslblStatusBar"].Text;

    public static ToolStripMenuItem Menu(Form form, string top, string item = null)
    {
        var menu = (ToolStripMenuItem)form.MainMenuStrip.Items[top];
        // Both arguments are item names, not captions. Leaving item null returns the top-level
        // menu itself.
        return item == null ? menu : (ToolStripMenuItem)menu.DropDownItems[item];
    }

    public static object Field(object target, string name)
    {
        // The loop walks up the base types because GetField does not return private fields
        // declared on a base class.
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo field = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            if (field != null)
                return field.GetValue(target);
        }
        throw new MissingFieldException(name);
    }

    public static object Call(object target, string name, params object[] args)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            // DeclaredOnly checks each class level on its own, so the most derived declaration
            // wins. Two overloads with this name on one level make GetMethod throw
            // AmbiguousMatchException.
            MethodInfo method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
            if (method != null)
                return method.Invoke(target, args);
        }
        throw new MissingMethodException(name);
    }

    /// <summary>
    /// Runs the action, closing each window that it opens modally (a MessageBox or a dialog), and
    /// gives the titles of those windows.
    /// </summary>
    public static List<string> Answering(Action action)
    {
        var titles = new List<string>();
        // Forms already open, such as the test's own window, are excluded so the timer never
        // closes them.
        var before = Application.OpenForms.Cast<Form>().ToList();
        using (var timer = new Timer() { Interval = 100 })
        {
            // A Windows Forms timer ticks through the message loop, which a modal window keeps
            // running while the action waits on it. The tick can therefore close the window and
            // let the action continue.
            timer.Tick += (s, e) =>
            {
                foreach (Form open in Application.OpenForms.Cast<Form>().Except(before).ToList())
                {
                    // Progress windows are left open so a collection run can finish and close
                    // itself.
                    if (open.Modal && !open.GetType().Name.StartsWith("AnalyzingProgress"))
                    {
                        titles.Add(open.Text);
                        open.Close();
                    }
                }
            };
            timer.Start();
            // The action runs synchronously. The timer is disposed once it returns, so no tick
            // comes after the titles are handed back.
            action();
        }
        return titles;
    }
}
