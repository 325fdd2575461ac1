using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace CommonFunctionality
{
    /// <summary>
    /// Modal progress window of one collection run. When shown, it builds T from the paths, runs
    /// the collection stages in order and closes itself. CVI stays null when the run was cancelled
    /// or found nothing. T is a CollectingBaseInfo, whose stages are called through dynamic
    /// because this single type parameter cannot carry that constraint. projectPath, given only
    /// for the languages that ask for a separate project folder, is not used by these stages.
    /// </summary>
    public class AnalyzingProgress<T> : Form
    {
        public T CVI;
        private readonly List<string> paths;
        private readonly ProgressBar pbProgress = new ProgressBar() { Location = new Point(12, 12), Size = new Size(310, 23) };
        private readonly Label lblPercentage = new Label() { Location = new Point(328, 17), AutoSize = true, Text = "0%" };

        public AnalyzingProgress(List<string> paths, string projectPath)
        {
            this.paths = paths;
            Text = "Collecting information...";
            ClientSize = new Size(370, 47);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Controls.Add(pbProgress);
            Controls.Add(lblPercentage);
            Shown += AnalyzingProgress_Shown;
        }

        private void AnalyzingProgress_Shown(object sender, EventArgs e)
        {
            try
            {
                dynamic info = Activator.CreateInstance(typeof(T), paths);
                if (info.CollectFilesInfo(paths, pbProgress, lblPercentage))
                {
                    info.CollectWorkspacesInfo();
                    info.CollectProjectsInfo();
                    info.CollectSeparateFilesInfo();
                    pbProgress.Value = pbProgress.Maximum;
                    lblPercentage.Text = "100%";
                    CVI = (T)info;
                }
            }
            catch (Exception ex)
            {
                CommonLog.WriteLog(this, ex.Message, ex.StackTrace);
            }
            finally
            {
                Close();
            }
        }
    }
}
