using System.Drawing;

namespace NORTALIA.Control.Programmer.Properties
{
    /// <summary>
    /// The programmer's resources. The images are blank placeholders: the original art is missing.
    /// </summary>
    internal class Resources
    {
        internal static string MsgConfirmDeviceDelete
        {
            get { return "Are you sure you want to delete the selected device and its steppers?"; }
        }

        internal static Bitmap _new
        {
            get { return new Bitmap(16, 16); }
        }

        internal static Bitmap edit1
        {
            get { return new Bitmap(16, 16); }
        }

        internal static Bitmap delete_2
        {
            get { return new Bitmap(16, 16); }
        }
    }
}
