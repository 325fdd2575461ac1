/*
 * Appends one tab-separated line per call to a log file in a folder under the user's temp path,
 * creating both on first use; a failure while writing is shown in an error message box rather than
 * thrown.
 */
using System;

namespace CommonFunctionality
{
    /// <summary>
    /// Class to stuart log writing
    /// </summary>
    public class CommonLog
    {
        /// <summary>
        /// Write log
        /// </summary>
        public static void WriteLog(object sender, string strMessage, string strTrace, string project = "", string file = "")
        {
            try
            {
                string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "BrivotraMetrics");
                if (!System.IO.Directory.Exists(path))
                {
                    System.IO.Directory.CreateDirectory(path);
                }
                path = System.IO.Path.Combine(path, "Metrics_log.txt");
                System.IO.StreamWriter sw;
                // A new file is started with CreateText, an existing one extended with AppendText;
                // the using block below disposes either writer.
                if (!System.IO.File.Exists(path))
                {
                    sw = System.IO.File.CreateText(path);
                }
                else
                {
                    sw = System.IO.File.AppendText(path);
                }
                using (sw)
                {
                    // Fields in order: local time, sender's full type name, message, trace,
                    // project and file, the last two empty unless passed.
                    sw.WriteLine(DateTime.Now.ToString() + "\t" + sender.GetType().FullName + "\t" + strMessage + "\t" + strTrace + "\t" + project + "\t" + file);
                    sw.Flush();
                }
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }
    }
}
