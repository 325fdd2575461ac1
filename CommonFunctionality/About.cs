using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace CommonFunctionality
{
    /// <summary>
    /// Shows the product name, version and copyright that the given assembly declares.
    /// </summary>
    public class About : Form
    {
        public About(Assembly assembly)
        {
            AssemblyName name = assembly.GetName();
            // Falls back to the assembly's simple name when the assembly declares no product
            // attribute.
            string product = assembly.GetCustomAttribute<AssemblyProductAttribute>()?.Product ?? name.Name;
            Text = "About " + product;
            ClientSize = new Size(320, 120);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;

            Label lblInfo = new Label() { Name = "lblInfo", Location = new Point(12, 12), Size = new Size(296, 60) };
            lblInfo.Text = product + "\r\nVersion " + name.Version + "\r\n" + assembly.GetCustomAttribute<AssemblyCopyrightAttribute>()?.Copyright;
            Button btnOk = new Button() { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(233, 85) };
            Controls.Add(lblInfo);
            Controls.Add(btnOk);
            // Enter clicks the OK button, and its DialogResult ends the dialog when it is shown
            // modally.
            AcceptButton = btnOk;
        }
    }
}
