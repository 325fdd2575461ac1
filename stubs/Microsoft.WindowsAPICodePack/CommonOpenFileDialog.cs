// Stand-in for the Windows shell's folder picker of Microsoft.WindowsAPICodePack, which no
// registry here serves and which needs the Windows shell. It holds only the members that the
// program calls and picks the folder with the Windows Forms FolderBrowserDialog.
using System.Windows.Forms;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum CommonFileDialogResult
    {
        Ok,
        Cancel
    }

    public class CommonOpenFileDialog
    {
        public string InitialDirectory { get; set; }

        /// <summary>
        /// The program only picks folders, so a folder is picked whatever this holds.
        /// </summary>
        public bool IsFolderPicker { get; set; }

        /// <summary>
        /// The chosen folder.
        /// </summary>
        public string FileName { get; private set; }

        public CommonFileDialogResult ShowDialog()
        {
            using (var dialog = new FolderBrowserDialog { SelectedPath = InitialDirectory })
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                    return CommonFileDialogResult.Cancel;
                FileName = dialog.SelectedPath;
                return CommonFileDialogResult.Ok;
            }
        }
    }
}
