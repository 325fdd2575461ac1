/*
 * Two plain value structs: one pairs a name with a count, the other a project name with a version
 * string.
 */
using System.Drawing.Imaging;
using System.Windows.Forms;
namespace CommonFunctionality
{
    public struct ExtensionsCount
    {
        public string name;
        public int count;
    }

    public struct SourceVersion
    {
        public string projectName;

        public string version;
    }
}
