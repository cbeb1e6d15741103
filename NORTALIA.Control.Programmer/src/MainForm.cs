/*
 * Runs the programmer's main window as an MDI container. Its menu opens a devices editor or a
 * program editor as child windows and saves the active child. Open gives each editor its file name
 * before showing it; that name is empty for the devices editor and for a new program. Save asks
 * for a name only while it is still empty, so a new program gets one on its first save and keeps
 * it after.
 */
using System.Drawing;
using System.Windows.Forms;
using NORTALIA.Control.Programmer.Forms.Edit;

namespace NORTALIA.Control.Programmer
{
    /// <summary>
    /// The main window: opens the editors inside it and saves the active one.
    /// </summary>
    public class MainForm : Form
    {
        public MainForm()
        {
            Text = "NORTALIA Control Programmer";
            Size = new Size(1000, 720);
            IsMdiContainer = true;
            MenuStrip menu = new MenuStrip();
            menu.Items.Add("Devices", null, (s, e) => OpenDevices());
            menu.Items.Add("New Program", null, (s, e) => OpenProgram(""));
            menu.Items.Add("Open Program...", null, (s, e) =>
            {
                using (OpenFileDialog dialog = new OpenFileDialog())
                {
                    if (dialog.ShowDialog(this) == DialogResult.OK) OpenProgram(dialog.FileName);
                }
            });
            menu.Items.Add("Save", null, (s, e) => Save());
            MainMenuStrip = menu;
            Controls.Add(menu);
        }

        public DevicesEditXtraForm OpenDevices()
        {
            return Open(new DevicesEditXtraForm(), "");
        }

        public ProgramXtraForm OpenProgram(string fileName)
        {
            return Open(new ProgramXtraForm(), fileName);
        }

        private T Open<T>(T editor, string fileName) where T : EditXtraForm
        {
            // Set before Show, so the name is already in place when the editor's Load runs.
            editor.fileName = fileName;
            editor.MdiParent = this;
            editor.Show();
            return editor;
        }

        /// <summary>
        /// Saves the active editor when it can, asking for a file name when it has none.
        /// </summary>
        public void Save()
        {
            EditXtraForm editor = ActiveMdiChild as EditXtraForm;
            // Nothing is saved when there is no active child, when the child is not an
            // EditXtraForm, or when its CanSave is false.
            if (editor == null || !editor.CanSave) return;
            if (editor.fileName.Length == 0)
            {
                using (SaveFileDialog dialog = new SaveFileDialog())
                {
                    // Cancelling leaves fileName empty, so the next Save asks again.
                    if (dialog.ShowDialog(this) != DialogResult.OK) return;
                    editor.fileName = dialog.FileName;
                }
            }
            editor.DataSave();
        }
    }
}
