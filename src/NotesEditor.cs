using System.Windows.Forms;

namespace SkySonde_Processor
{
    /// <summary>
    /// A multi-line editor for the notes about the flight; the caller loads the notes before
    /// showing it and reads them back after OK.
    /// </summary>
    public partial class NotesEditor : Form
    {
        public NotesEditor()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Puts the given notes into the editor.
        /// </summary>
        public void LoadNotes(string notes)
        {
            notesTextBox.Text = notes;
            // Without a set caret the box would open with all text selected, and typing would
            // replace the notes.
            notesTextBox.Select(0, 0);
        }

        /// <summary>
        /// Returns the notes as edited.
        /// </summary>
        public string GetNotes()
        {
            return notesTextBox.Text;
        }
    }
}
