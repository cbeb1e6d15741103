// Stand-in for DevExpress (not served by any registry here): the XtraBars types that the programmer uses. Each bar
// puts its items as buttons into its StandaloneBarDockControl.
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
    public enum BarDockStyle { None, Left, Top, Right, Bottom, Standalone }
    public enum BarItemVisibility { Always, Never, OnlyInCustomizing, OnlyInRuntime }

    public class ItemClickEventArgs : System.EventArgs
    {
        public ItemClickEventArgs(BarItem item)
        {
            Item = item;
        }

        public BarItem Item { get; private set; }
    }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class BarManager : Component, ISupportInitialize
    {
        public BarManager(IContainer container)
        {
            container.Add(this);
        }

        public List<Bar> Bars { get; } = new List<Bar>();
        public List<BarDockControl> DockControls { get; } = new List<BarDockControl>();
        public List<BarItem> Items { get; } = new List<BarItem>();
        public Control Form { get; set; }
        public int MaxItemId { get; set; }

        public void BeginInit() { }
        public void EndInit() { }
    }

    public class BarOptions
    {
        public bool AllowQuickCustomization { get; set; }
        public bool DisableCustomization { get; set; }
        public bool DrawDragBorder { get; set; }
        public bool UseWholeRow { get; set; }
    }

    public class LinkPersistInfo
    {
        public LinkPersistInfo(BarItem item)
        {
            Item = item;
        }

        public BarItem Item { get; private set; }
    }

    public class Bar : Component
    {
        private StandaloneBarDockControl dock;

        public string BarName { get; set; }
        public string Text { get; set; }
        public int DockCol { get; set; }
        public int DockRow { get; set; }
        public BarDockStyle DockStyle { get; set; }
        public Point FloatLocation { get; set; }
        public BarOptions OptionsBar { get; } = new BarOptions();
        public List<LinkPersistInfo> LinksPersistInfo { get; } = new List<LinkPersistInfo>();

        public StandaloneBarDockControl StandaloneBarDockControl
        {
            get { return dock; }
            set
            {
                dock = value;
                // Only links already in LinksPersistInfo get buttons, so links added after this
                // assignment never show. In DevExpress, a bar shows links added at any time.
                foreach (LinkPersistInfo link in LinksPersistInfo) dock.strip.Items.Add(link.Item.button);
            }
        }
    }

    /// <summary>
    /// A button on its bar's tool strip.
    /// </summary>
    public class BarItem : Component
    {
        internal ToolStripButton button = new ToolStripButton();
        private BarItemVisibility visibility;

        public BarItem()
        {
            button.Click += (s, e) =>
            {
                if (ItemClick != null) ItemClick(this, new ItemClickEventArgs(this));
            };
        }

        public event ItemClickEventHandler ItemClick;

        public int Id { get; set; }
        public string Name { get; set; }

        public string Caption
        {
            get { return button.Text; }
            set { button.Text = value; }
        }

        public Image Glyph
        {
            get { return button.Image; }
            set { button.Image = value; }
        }

        public bool Enabled
        {
            get { return button.Enabled; }
            set { button.Enabled = value; }
        }

        public BarItemVisibility Visibility
        {
            get { return visibility; }
            set
            {
                visibility = value;
                // OnlyInCustomizing and OnlyInRuntime both leave the button shown here, unlike
                // DevExpress, which shows an OnlyInCustomizing item only while customizing.
                button.Available = value != BarItemVisibility.Never;
            }
        }
    }

    public class BarButtonItem : BarItem
    {
    }

    public class BarDockControl : Control
    {
    }

    public class StandaloneBarDockControl : BarDockControl
    {
        internal ToolStrip strip = new ToolStrip();

        public StandaloneBarDockControl()
        {
            strip.Dock = DockStyle.Fill;
            strip.GripStyle = ToolStripGripStyle.Hidden;
            Controls.Add(strip);
        }
    }
}
