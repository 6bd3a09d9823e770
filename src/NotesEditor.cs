using System;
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
        /// Puts the given notes into the editor, one line per U+001F separator (the single-line
        /// form the loaders store and the fle2 header needs).
        /// </summary>
        public void LoadNotes(string notes)
        {
            notesTextBox.Text = notes.Replace("\u001F", Environment.NewLine);
            // Without a set caret the box would open with all text selected, and typing would
            // replace the notes.
            notesTextBox.Select(0, 0);
        }

        /// <summary>
        /// Returns the notes as edited, on one line: line breaks become U+001F.
        /// </summary>
        public string GetNotes()
        {
            return string.Join("\u001F", notesTextBox.Lines);
        }
    }
}
