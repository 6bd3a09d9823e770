using System;
using System.Windows.Forms;

namespace SkySonde_Processor
{
    /// <summary>
    /// Asks for a folder path typed or pasted by the user, for when browsing to the folder is
    /// not practical.
    /// </summary>
    public partial class FolderInputDialog : Form
    {
        public FolderInputDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The path as typed. Whether the folder exists is left to the caller.
        /// </summary>
        public string FolderName { get { return folderTextBox.Text; } }
    }
}
