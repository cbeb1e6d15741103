/*
 * A Windows Forms control that draws a list of value animations as lines over a time grid and lets
 * the user edit the keys of the selected one with the mouse and keyboard. Each paint rebuilds
 * keyRects, the hit boxes of the selected animation's keys. Mouse moves with no button pressed
 * test those boxes to set overKey, which the press, drag, double-click and delete handlers then
 * act on. Horizontal pixels map to seconds through secSize, pZoom and pScroll, and vertical pixels
 * map to values through ValueMinimum, ValueMaximum and pVertZoom. Assigning ValueAnimations
 * selects the first entry, and every selection rebuilds the context menu used to switch
 * animations.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PxAnim.Controls
{
    public class AnimationsEditControl : UserControl
    {
        #region Variables

        /// <summary>
        /// Holds the designer components; contextMenuStrip is created inside it, so disposing it
        /// also disposes the menu.
        /// </summary>
        private IContainer components = null;
        /// <summary>
        /// The animation whose keys get handles and receive every edit; the others are only drawn.
        /// </summary>
        private ValueAnimation selValAnim = null;
        private List<ValueAnimation> valAnimations = new List<ValueAnimation>();
        /// <summary>
        /// ClientRectangle inset by 2 pixels on every side, recomputed on resize; drawing and mouse
        /// mapping are relative to it.
        /// </summary>
        private Rectangle drawRect = new Rectangle();
        private float pDuration = 0;
        private float pPosition = 0;
        /// <summary>
        /// Horizontal scale factor applied to secSize; the wheel keeps it between 0.001 and 10.
        /// </summary>
        private float pZoom = 1;
        /// <summary>
        /// Vertical scale factor; the wheel keeps it between 1 and 100.
        /// </summary>
        private float pVertZoom = 1;
        private float pVertScroll = 0;
        private float pMouseTime = 0;
        /// <summary>
        /// Pixels per second at a horizontal zoom of 1.
        /// </summary>
        private float secSize = 30;
        private float pMouseValue = 0;
        /// <summary>
        /// When true, the key hit test in OnMouseMove is skipped, so no key can be hovered.
        /// </summary>
        private bool cursorOver = false;
        /// <summary>
        /// Entry i is the hit box of selValAnim.Keys[i]; OnMouseMove relies on this index match to
        /// turn a box into a key.
        /// </summary>
        private List<Rectangle> keyRects = new List<Rectangle>();
        /// <summary>
        /// True from a left press on a hovered key until the button is released; while set,
        /// dragging moves overKey.
        /// </summary>
        private bool keyMoving = false;
        private float pValueMin = -1.0f;
        private float pValueMax = 1.0f;
        private int pCent = 0; // weather the value range is centered at 0 ( 1 -> -1 ,2) or starting from 0 (0> 1, 1)
        /// <summary>
        /// Horizontal scroll offset in pixels, never below 0; it is subtracted from every drawn x.
        /// </summary>
        private int pScroll = 0;
        /// <summary>
        /// Value of pScroll when the right button went down; dragging offsets from it rather than
        /// accumulating.
        /// </summary>
        private int pScrollDown = 0;
        /// <summary>
        /// Cursor position in screen coordinates at the right press, compared with Cursor.Position
        /// while dragging.
        /// </summary>
        private Point mouseDownPos = new Point();
        private float pInputPosition = 0; // input position
        private bool pShowInputPos = false; // show the input position on the A/A
        /// <summary>
        /// The modifier flags are refreshed only by key events, so they reflect the keyboard only
        /// while the control has focus.
        /// </summary>
        private bool ctrlDown = false;
        private bool shiftDown = false;
        private bool altDown = false;
        private bool ignoreAnSel = false; // ignores events from the animation selection controls
        /// <summary>
        /// Set by a right-button drag so the following right release ends the scroll instead of
        /// opening the context menu.
        /// </summary>
        private bool isScrolling = false;
        /// <summary>
        /// Menu items for the animations, one per entry in valAnimations, with Tag pointing at the
        /// animation.
        /// </summary>
        private List<ToolStripMenuItem> anMenuItems = new List<ToolStripMenuItem>();

        #endregion Variables

        #region Public Methods

        // create object and initialize default values
        public AnimationsEditControl()
            : base()
        {
            // The pens are created before InitializeComponent and live until Dispose; anPen's
            // color is reset per animation when drawing.
            gridPen = new Pen(Color.LightGray);
            curPen = new Pen(Color.FromArgb(220, Color.DarkBlue), 1.0f);
            curPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            keyPen = new Pen(Color.Yellow);
            ipPen = new Pen(Color.FromArgb(180, Color.Red), 1.0f);
            ipPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            anPen = new Pen(Color.DeepSkyBlue, 1.0f);

            InitializeComponent();

            // enable double buffering
            SetStyle(ControlStyles.DoubleBuffer, true);
            // Double buffering with AllPaintingInWmPaint keeps the per-frame redraw from
            // flickering; ResizeRedraw repaints on every size change.
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.StandardClick, true);
            SetStyle(ControlStyles.Selectable, true);
            SetStyle(ControlStyles.UserPaint, true);
            // Needed so BackColor may be Color.Transparent, the case OnPaintBackground leaves
            // unpainted.
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            UpdateStyles();
            infoLabel.Text = "";
        }

        protected override void Dispose(bool disposing)
        {
            Utils.Misc.DisposeObject(this.gridPen);
            Utils.Misc.DisposeObject(this.curPen);
            Utils.Misc.DisposeObject(this.keyPen);
            Utils.Misc.DisposeObject(this.ipPen);

            gridPen.Dispose();
            curPen.Dispose();
            keyPen.Dispose();
            ipPen.Dispose();
            anPen.Dispose();

            // Only the designer container is guarded by disposing; the pens above are released on
            // both paths.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion Public Methods

        #region Properties

        /// <summary>
        /// Read-only to callers; it is changed only by left clicks and drags, each of which raises
        /// SelectionChanged.
        /// </summary>
        [DefaultValue(0)]
        [Browsable(true)]
        public float Position { get { return pPosition; } }

        /// <summary>
        /// When on, a red dashed line marks InputPosition, wrapped into the duration of looping
        /// animations.
        /// </summary>
        [DefaultValue(false)]
        [Browsable(false)]
        public bool ShowInputPosition
        {
            get { return pShowInputPos; }
            set
            {
                pShowInputPos = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Setting this repaints, so a caller can drive the marker from playback.
        /// </summary>
        [DefaultValue(0)]
        [Browsable(false)]
        public float InputPosition
        {
            get { return pInputPosition; }
            set
            {
                pInputPosition = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Lower edge of the vertical value range; it also clamps mouse values and bounds the key
        /// dialog. Callers keep it below ValueMaximum, because the scale divides by their
        /// difference.
        /// </summary>
        [DefaultValue(-1)]
        public float ValueMinimum
        {
            get { return pValueMin; }
            set
            {
                pValueMin = value;
                Invalidate();
            }
        }

        [DefaultValue(1)]
        public float ValueMaximum
        {
            get { return pValueMax; }
            set
            {
                pValueMax = value;
                Invalidate();
            }
        }

        /// <summary>
        /// The setter gives an empty animation one key at time 0, because DrawAnim starts from
        /// Keys[0]. It also rebuilds the context menu and refreshes the info label.
        /// </summary>
        [Browsable(false)]
        public ValueAnimation SelectedValueAnimation
        {
            set
            {
                selValAnim = value;
                if (selValAnim != null)
                {
                    if (selValAnim.Keys.Count == 0)
                    {
                        selValAnim.Keys.Add(new ValueKey(0, 0));
                    }
                }
                Invalidate();

                // Guards selAnimComboBox_SelectedIndexChanged while the menu is rebuilt; that
                // handler only returns.
                ignoreAnSel = true;
                // Old items are detached and disposed first, so repeated selections do not pile up
                // handlers.
                while (anMenuItems.Count > 0)
                {
                    ToolStripMenuItem nmi = anMenuItems[0];
                    anMenuItems.RemoveAt(0);
                    nmi.Click -= new EventHandler(nmi_Click);
                    nmi.Dispose();
                }
                foreach (ValueAnimation va in valAnimations)
                {
                    ToolStripMenuItem nmi = new ToolStripMenuItem(va.Name);
                    nmi.CheckState = CheckState.Unchecked;
                    // Checks the item for the newly selected animation and leaves all others
                    // unchecked.
                    if (va == selValAnim)
                    {
                        nmi.CheckState = CheckState.Checked;
                    }
                    nmi.Tag = va;
                    anMenuItems.Add(nmi);
                    contextMenuStrip.Items.Add(nmi);
                    nmi.Click += new EventHandler(nmi_Click);
                }
                ignoreAnSel = false;

                if (selValAnim == null)
                {
                    infoLabel.Text = "No Animation!";
                }
                else
                {
                    infoLabel.Text = "Time: " + Utils.Misc.SecondsToString(pPosition) + " > Value: " + selValAnim.GetValueAtTime(pPosition).ToString("n3");
                }
            }

            get { return selValAnim; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<ValueAnimation> ValueAnimations
        {
            set
            {
                // A null list is kept as an empty one, so painting and selecting have a list.
                valAnimations = value ?? new List<ValueAnimation>();
                if (valAnimations != null)
                {
                    foreach (ValueAnimation va in valAnimations)
                    {
                        // Every animation gets at least one key, since DrawAnim reads Keys[0] of
                        // each animation in the list.
                        if (va.Keys.Count == 0)
                        {
                            va.Keys.Add(new ValueKey(0, 0));
                        }
                    }
                    // Assigning a new list always resets the selection to its first entry, or to
                    // null when the list is empty; the selection rebuilds the menu from the list.
                    if (valAnimations.Count > 0)
                    {
                        SelectedValueAnimation = valAnimations[0];
                    }
                    else
                    {
                        SelectedValueAnimation = null;
                    }
                }
                Invalidate();
            }
            get { return valAnimations; }
        }

        #endregion Properties

        #region Private Methods

        /// <summary>
        /// Draws one animation as straight segments between its keys in list order. For the
        /// selected animation, it also draws and records an 8-pixel square per key.
        /// </summary>
        private void DrawAnim(Graphics g, ValueAnimation valAnimation)
        {
            if (valAnimation == null) return;

            if (valAnimation == selValAnim)
            {
                // The hit boxes are rebuilt only while the selected animation is drawn, keeping
                // their order equal to Keys.
                keyRects.Clear();
            }

            // With a height of 200 and a range of -1 to 1, yUnit is 100 and valRange 99. Value 0
            // lands at y 101, value 1 at y 1 and value -1 at y 201.
            int valRange = (int)(drawRect.Height / (pValueMax - pValueMin)) - 1;

            int keySize = 4;

            float yUnit = drawRect.Height / (pValueMax - pValueMin);
            ValueKey firstKey = valAnimation.Keys[0];
            // The first iteration draws a zero-length segment from this point to itself; the next
            // keys connect back to the previous end.
            Point start = new Point(
                (int)(drawRect.X + (firstKey.pTime * secSize * pZoom)) - 2 - pScroll,
                (int)(drawRect.Y + valRange - (int)(firstKey.pValue * yUnit * pVertZoom)));

            anPen.Color = valAnimation.pColor;
            foreach (ValueKey valKey in valAnimation.Keys)
            {
                var end = new Point(
                    (int)(drawRect.X + (valKey.pTime * secSize * pZoom)) - 2 - pScroll,
                    (int)(drawRect.Y + valRange - (int)(valKey.pValue * yUnit * pVertZoom)));
                g.DrawLine(anPen, start, end);
                if (valAnimation == selValAnim)
                {
                    Rectangle keyRect = new Rectangle(end.X - keySize, end.Y - keySize, keySize * 2, keySize * 2);
                    g.DrawRectangle(keyPen, keyRect);
                    keyRects.Add(keyRect);
                }
                start = end;
            }
        }

        private void DrawGrid(Graphics g)
        {
            // With pZoom 1 the grid is one line per second, 30 pixels apart. With pZoom 0.5 it
            // becomes 15 × 10 = 150 pixels, one line per 10 seconds, so lines are not drawn too
            // densely.
            int gridSize = (int)(secSize * pZoom);

            if (gridSize == 0) // stupid space
            {
                gridSize = (int)(100 * pZoom * secSize);
            }
            else if (pZoom < 1) // add sub sub grids
            {
                gridSize *= 10;
            }

            // draw horizontal line
            int y = (int)(drawRect.Height / (pValueMax - pValueMin));
            g.DrawLine(gridPen, new Point(drawRect.X, y), new Point(drawRect.Right, y));

            // The lines are shifted left by the scroll remainder, so with pScroll 45 and gridSize
            // 30 they move 15 pixels and stay aligned with the time scale.
            int dx = pScroll % gridSize;

            // propagate the offset grid
            int x = -gridSize;
            // Starting one step left of the area and ending one step past it keeps the shifted
            // grid covering the full width.
            while (x < drawRect.Width + gridSize)
            {
                PointF start = new PointF(x - dx, drawRect.Y);
                PointF end = new PointF(x - dx, drawRect.Bottom - 1);
                g.DrawLine(gridPen, start, end);
                x += gridSize;
            }
        }

        /// <summary>
        /// Draws the dashed current-position line and, if enabled, the input-position line. For
        /// looping animations, the input position is wrapped by the animation's duration, so 7 s in
        /// a 3 s loop draws at 1 s.
        /// </summary>
        private void DrawHelpers(Graphics g, ValueAnimation valAnimation)
        {
            int curLine = (int)(pPosition * pZoom * secSize) - pScroll;
            if (pShowInputPos)
            {
                float ip = pInputPosition;
                if (valAnimation.pLoop) ip = pInputPosition % valAnimation.pDuration;
                int inPos = (int)(ip * pZoom * secSize) - pScroll;
                g.DrawLine(ipPen, inPos, drawRect.Y, inPos, drawRect.Bottom);
            }
            g.DrawLine(curPen, curLine, drawRect.Y, curLine, drawRect.Bottom);
        }

        /// <summary>
        /// The 2-pixel inset leaves room for the inner sunken border drawn by OnPaint.
        /// </summary>
        private void UpdateDrawRect()
        {
            drawRect = ClientRectangle;
            drawRect.X += 2;
            drawRect.Y += 2;
            drawRect.Width -= 4;
            drawRect.Height -= 4;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            if (Enabled)
            {
                DrawGrid(g);

                // Cleared here and again in DrawAnim, so the boxes always belong to the current
                // paint.
                keyRects.Clear();
                // Helpers are drawn once per animation, so the input line reflects each
                // animation's own loop.
                foreach (ValueAnimation valAnimation in valAnimations)
                {
                    DrawAnim(g, valAnimation);
                    DrawHelpers(g, valAnimation);
                }
            }
            else
            {
                // A disabled control shows only gray and borders; the mouse and key handlers also
                // return early when disabled.
                g.Clear(Color.Gray);
            }
            ControlPaint.DrawBorder3D(g, drawRect, Border3DStyle.SunkenInner);
            ControlPaint.DrawBorder3D(g, ClientRectangle, Border3DStyle.SunkenInner);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            // Base painting is skipped; with a transparent BackColor nothing is cleared, so the
            // parent's background remains.
            if (BackColor != Color.Transparent) g.Clear(BackColor);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            UpdateDrawRect();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            UpdateDrawRect();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (!Enabled) return;

            // Ctrl without Alt, or Shift, zooms vertically. The vertical zoom is divided by 10, so
            // one shared step table serves both axes.
            float zoom = pZoom;
            bool vert = false;
            if ((ctrlDown && !altDown) || shiftDown)
            {
                zoom = pVertZoom / 10;
                vert = true;
            }
            if (e.Delta != 0)
            {
                if (e.Delta > 0)
                {
                    // Small zooms step by 0.001 and larger ones by 0.02. A horizontal zoom of 1
                    // becomes 1.02; a vertical zoom of 1 (scaled 0.1) becomes 1.2.
                    if (zoom < 0.02f)
                    {
                        zoom += 0.001f;
                    }
                    else
                    {
                        zoom += 0.02f;
                    }
                }
                else if (e.Delta < 0)
                {
                    if (zoom < 0.02f)
                    {
                        zoom -= 0.001f;
                    }
                    else
                    {
                        zoom -= 0.02f;
                    }
                }

                if (vert)
                {
                    // A scaled minimum of 0.1 means the vertical zoom never drops below 1;
                    // wheeling down from 1 gives 0.08, which is clamped back to 1.
                    if (zoom < 0.1f) zoom = 0.1f;
                    if (zoom > 10) zoom = 10;
                }
                else
                {
                    if (zoom < 0.001f) zoom = 0.001f;
                    if (zoom > 10) zoom = 10;
                }

                if (vert)
                {
                    pVertZoom = (zoom * 10);
                }
                else
                {
                    pZoom = zoom;
                }
                Invalidate();
            }
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (!Enabled) return;

            // A double-click on a hovered key opens the edit dialog; on empty space it adds a key
            // instead.
            if (e.Button == MouseButtons.Left)
            {
                if (overKey != null)
                {
                    KeyValueForm keyValue = new KeyValueForm();
                    try
                    {
                        // The dialog's bounds are set before its value, because NumericUpDown
                        // rejects a value outside Minimum and Maximum.
                        keyValue.valueNumericUpDown.Minimum = Convert.ToDecimal(pValueMin);
                        keyValue.valueNumericUpDown.Maximum = Convert.ToDecimal(pValueMax);
                        keyValue.valueNumericUpDown.Value = Convert.ToDecimal(overKey.Value);
                        keyValue.timeNumericUpDown.Value = Convert.ToDecimal(overKey.Time);
                        // The first key's time is locked in the dialog and ignored on OK; other
                        // keys take the new time only when it is above 0.
                        if (selValAnim.Keys.IndexOf(overKey) == 0)
                        {
                            keyValue.timeNumericUpDown.Enabled = false;
                        }
                        if (keyValue.ShowDialog(ParentForm) == DialogResult.OK)
                        {
                            overKey.Value = Convert.ToSingle(keyValue.valueNumericUpDown.Value);
                            if (selValAnim.Keys.IndexOf(overKey) > 0) // fixed at 0 for first one
                            {
                                if (keyValue.timeNumericUpDown.Value > 0)
                                {
                                    overKey.Time = Convert.ToSingle(keyValue.timeNumericUpDown.Value);
                                }
                            }
                            Invalidate();
                        }
                    }
                    finally
                    {
                        if (keyValue != null) keyValue.Dispose();
                    }
                }
                else if (selValAnim != null)
                {
                    // pPosition was set to the mouse time by the preceding press, so the new key
                    // lands under the cursor with the clamped mouse value.
                    selValAnim.Keys.Add(new ValueKey(pMouseValue, pPosition));
                    Invalidate();
                }
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!Enabled) return;

            // drawRect.X is 2, so x equals e.X. With secSize 30, pZoom 1 and no scroll, e.X 62
            // gives 62 / 30 ≈ 2.07 seconds.
            int x = e.X - drawRect.X + 2;
            int y = e.Y - drawRect.Y;

            pMouseTime = (x + pScroll) / secSize / pZoom;
            // The row is mapped linearly from ValueMaximum at the top to ValueMinimum at the
            // bottom, then divided by the vertical zoom. Halfway down the range -1 to 1, this
            // gives 0.
            pMouseValue = (pValueMin + ((pValueMax - pValueMin) * (drawRect.Height - y) / drawRect.Height)) / pVertZoom;

            if (pMouseValue < pValueMin) pMouseValue = pValueMin;
            if (pMouseValue > pValueMax) pMouseValue = pValueMax;

            if (pMouseTime < 0) pMouseTime = 0;

            // Hovering is tracked only with no button down, so overKey stays fixed while a drag or
            // press is acting on it.
            if (e.Button == MouseButtons.None)
            {
                overKey = null;
                if (!cursorOver)
                {
                    for (int i = 0; i < keyRects.Count; i++)
                    {
                        if (keyRects[i].Contains(e.Location))
                        {
                            overKey = selValAnim.Keys[i];
                            break;
                        }
                    }
                }
                if (overKey != null)
                {
                    Cursor = Cursors.SizeAll;
                }
                else
                {
                    Cursor = Cursors.Default;
                }
            }

            if (e.Button == MouseButtons.Left)
            {
                // A left drag scrubs the position and raises SelectionChanged on every move,
                // whether or not a key is moving.
                pPosition = pMouseTime;
                RaiseSelectionChanged();
                if (keyMoving)
                {
                    // A non-first key follows the mouse in value and time; the first key keeps its
                    // time and only changes value.
                    if (selValAnim.Keys.IndexOf(overKey) > 0) // moving the first key is not allowed to change the time
                    {
                        overKey.pValue = pMouseValue;
                        overKey.Time = pMouseTime;
                    }
                    else
                    {
                        overKey.Value = pMouseValue;
                    }
                }
                Cursor = Cursors.SizeWE;
                Invalidate();

                if (selValAnim == null)
                {
                    infoLabel.Text = "No Animation!";
                }
                else
                {
                    infoLabel.Text = "Time: " + Utils.Misc.SecondsToString(pMouseTime) + " > Value: " + selValAnim.GetValueAtTime(pPosition).ToString("n3");
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                // right mouse scroll
                Point offset = new Point(Cursor.Position.X - mouseDownPos.X, Cursor.Position.Y - mouseDownPos.Y);
                pScroll = pScrollDown - offset.X;
                if (pScroll < 0) pScroll = 0;
                isScrolling = true;
                Invalidate();
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (!Enabled) return;

            if (e.Button == MouseButtons.Left)
            {
                if (overKey != null)
                {
                    // Pressing on a hovered key starts a move and leaves the position unchanged.
                    keyMoving = true;
                }
                else
                {
                    pPosition = pMouseTime;
                    RaiseSelectionChanged();
                    Invalidate();
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                if (overKey != null)
                {
                    // delete key; the only key stays, because drawing starts from Keys[0]
                    if (selValAnim.Keys.Count > 1)
                        selValAnim.Keys.Remove(overKey);
                    Invalidate();
                }
                // right mouse scroll, also when the press deleted a key
                mouseDownPos = Cursor.Position;
                pScrollDown = pScroll;
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (!Enabled) return;

            // A finished key move consumes the release, whichever button it is.
            if (keyMoving)
            {
                keyMoving = false;
            }
            else if (e.Button == MouseButtons.Right && overKey == null && !isScrolling)
            {
                contextMenuStrip.Show(Cursor.Position);
            }
            else if (e.Button == MouseButtons.Right && isScrolling)
            {
                isScrolling = false;
            }
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            // Key releases also update the modifiers, so the wheel stops zooming vertically once
            // Ctrl or Shift is let go.
            ctrlDown = e.Control;
            shiftDown = e.Shift;
            altDown = e.Alt;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            ctrlDown = e.Control;
            shiftDown = e.Shift;
            altDown = e.Alt;

            if (!Enabled) return;
            if (selValAnim == null) return;
            switch (e.KeyCode)
            {
                // A inserts a key at the current position, holding the value the animation already
                // has there.
                case Keys.A:
                    float val = selValAnim.GetValueAtTime(pPosition);
                    selValAnim.Keys.Add(new ValueKey(val, pPosition));
                    Invalidate();
                    break;
            }
        }

        private void selAnimComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ignoreAnSel) return;
        }

        private void nmi_Click(object sender, EventArgs e)
        {
            // Unchecking here is redone anyway, because assigning the selection rebuilds and
            // checks the items.
            foreach (var tsi in anMenuItems)
            {
                tsi.CheckState = CheckState.Unchecked;
            }
            SelectedValueAnimation = (ValueAnimation)((ToolStripMenuItem)sender).Tag;
        }

        #endregion Private Methods

        #region Events
        [Category("Animation Editing")]
        public event EventHandler SelectionChanged;
        /// <summary>
        /// Raised whenever a left press or drag moves Position, not on animation changes.
        /// </summary>
        void RaiseSelectionChanged()
        {
            if (SelectionChanged != null)
                SelectionChanged(this, EventArgs.Empty);
        }
        #endregion Events

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.infoLabel = new System.Windows.Forms.Label();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.SuspendLayout();
            // 
            // infoLabel
            // 
            this.infoLabel.AutoSize = true;
            this.infoLabel.BackColor = System.Drawing.Color.Transparent;
            this.infoLabel.ForeColor = System.Drawing.Color.Black;
            this.infoLabel.Location = new System.Drawing.Point(2, 5);
            this.infoLabel.Name = "infoLabel";
            this.infoLabel.Size = new System.Drawing.Size(25, 13);
            this.infoLabel.TabIndex = 0;
            this.infoLabel.Text = "Info";
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Name = "contextMenuStrip";
            this.contextMenuStrip.Size = new System.Drawing.Size(61, 4);
            // 
            // AnimationsEditControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.infoLabel);
            this.Name = "AnimationsEditControl";
            this.Size = new System.Drawing.Size(581, 239);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        # endregion

        private Label infoLabel;
        private ContextMenuStrip contextMenuStrip;
        private Pen gridPen;
        private Pen curPen;
        private Pen ipPen;
        private Pen keyPen;
        private Pen anPen;

        /// <summary>
        /// The key under the cursor from the last move with no button down, or null; the press,
        /// drag, double-click and delete handlers act on it.
        /// </summary>
        private ValueKey overKey;
    }
}
