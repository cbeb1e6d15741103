// Stand-in for DevExpress (not served by any registry here): the XtraLayout types that the programmer's designers set.
// The layout items only hold their settings: the controls stay where the designer placed them.
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraLayout
{
    public enum SizeConstraintsType { Default, SupportHorzAlignment, Custom }

    public class LayoutControl : Control, ISupportInitialize
    {
        public LayoutControlGroup Root { get; set; }

        public void BeginInit() { }
        public void EndInit() { }
    }

    public class BaseLayoutItem : Component, ISupportInitialize
    {
        public string Name { get; set; }
        public string Text { get; set; }
        public string CustomizationFormText { get; set; }
        public Point Location { get; set; }
        public Size Size { get; set; }
        public Size MinSize { get; set; }
        public Size MaxSize { get; set; }
        public SizeConstraintsType SizeConstraintsType { get; set; }
        public Size TextSize { get; set; }
        public bool TextVisible { get; set; }
        public Locations TextLocation { get; set; }
        public int TextToControlDistance { get; set; }

        public void BeginInit() { }
        public void EndInit() { }
    }

    public class LayoutControlGroup : BaseLayoutItem
    {
        public List<BaseLayoutItem> Items { get; } = new List<BaseLayoutItem>();
        public DefaultBoolean EnableIndentsWithoutBorders { get; set; }
        public bool GroupBordersVisible { get; set; }
        public Utils.Padding Padding { get; set; }
        public Utils.Padding Spacing { get; set; }
    }

    public class LayoutControlItem : BaseLayoutItem
    {
        public Control Control { get; set; }
        public ContentAlignment ControlAlignment { get; set; }
    }

    public class EmptySpaceItem : BaseLayoutItem
    {
    }

    public class SplitterItem : BaseLayoutItem
    {
        public bool AllowHotTrack { get; set; }
    }
}

namespace DevExpress.XtraLayout.Utils
{
    public struct Padding
    {
        /// <summary>
        /// The arguments are dropped in this stub, so every Padding equals the default value; the
        /// DevExpress struct keeps the left, right, top and bottom values it is given.
        /// </summary>
        public Padding(int left, int right, int top, int bottom) { }
    }
}
