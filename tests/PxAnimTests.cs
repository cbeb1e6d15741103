/*
 * Tests the PxAnim curve editor and ValueAnimation. A nested subclass calls the control's
 * protected paint and mouse handlers off screen and reads its private key rectangles and context
 * menu. The other tests build one three-key curve and check its XML round-trip, interpolation,
 * clamping, looping, and re-sorting after a key's time changes.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using PxAnim;
using PxAnim.Controls;
using Xunit;

namespace NORTALIA.Tests
{
    public class PxAnimTests
    {
        /// <summary>
        /// Subclassing exposes the protected OnPaint and mouse handlers, so the control can be
        /// driven without a window.
        /// </summary>
        class Editor : AnimationsEditControl
        {
            public void PaintNow()
            {
                // Painting into a bitmap runs the real paint code, so a painting exception fails
                // the test.
                using (Bitmap b = new Bitmap(Width, Height))
                using (Graphics g = Graphics.FromImage(b))
                    OnPaint(new PaintEventArgs(g, ClientRectangle));
            }

            public void RightClickFirstKey()
            {
                // keyRects is filled while painting, so PaintNow must run before this. The mouse
                // moves to the key's centre and is then pressed there with the right button.
                Rectangle key = ((List<Rectangle>)typeof(AnimationsEditControl).GetField("keyRects", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this))[0];
                Point at = new Point(key.X + key.Width / 2, key.Y + key.Height / 2);
                OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, at.X, at.Y, 0));
                OnMouseDown(new MouseEventArgs(MouseButtons.Right, 1, at.X, at.Y, 0));
            }

            public List<string> Menu()
            {
                ContextMenuStrip menu = (ContextMenuStrip)typeof(AnimationsEditControl).GetField("contextMenuStrip", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this);
                List<string> names = new List<string>();
                foreach (ToolStripItem item in menu.Items) names.Add(item.Text);
                return names;
            }
        }

        [Fact]
        public void CurveEditorKeepsTheLastKeyAndFollowsItsList()
        {
            Editor editor = new Editor();
            ValueAnimation a = new ValueAnimation("A", Color.Red);
            editor.ValueAnimations = new List<ValueAnimation> { a, new ValueAnimation("B", Color.Green) };
            editor.SelectedValueAnimation = a;
            editor.PaintNow();

            // Right-click on the only key of the curve: the key stays, and the editor still paints.
            editor.RightClickFirstKey();
            // Right-clicking the curve's only key leaves it in place.
            Assert.Single(a.Keys);
            editor.PaintNow();

            // A new list: the menu lists its curves, and the first is selected.
            editor.ValueAnimations = new List<ValueAnimation> { new ValueAnimation("C", Color.Blue) };
            // The context menu holds one item per curve name.
            Assert.Equal(new[] { "C" }, editor.Menu());
            Assert.Equal("C", editor.SelectedValueAnimation.Name);

            // No list: nothing to paint or select, and no menu.
            editor.ValueAnimations = null;
            editor.PaintNow();
            editor.SelectedValueAnimation = a;
            // With a null list, setting a selection is tolerated and the menu is empty.
            Assert.Empty(editor.Menu());
        }

        static ValueAnimation Curve()
        {
            // Keys (0,0), (1,2), (3,-2): the first key is the one every animation starts with.
            ValueAnimation anim = new ValueAnimation();
            // ValueKey takes the value first: (-2, 3) is the key at time 3 with value -2.
            anim.Keys.Add(new ValueKey(-2, 3));
            anim.Keys.Add(new ValueKey(2, 1));
            return anim;
        }

        [Fact]
        public void SaveToXmlAndReadBackKeepsKeysInOrder()
        {
            string file = Path.GetTempFileName();
            Curve().SaveToXml(file);

            ValueAnimation read = new ValueAnimation();
            read.ReadFromXml(file);
            File.Delete(file);

            Assert.Equal(3, read.Keys.Count);
            Assert.Equal(new float[] { 0, 1, 3 }, new[] { read.Keys[0].Time, read.Keys[1].Time, read.Keys[2].Time });
            Assert.Equal(new float[] { 0, 2, -2 }, new[] { read.Keys[0].Value, read.Keys[1].Value, read.Keys[2].Value });
            // Duration is the last key's time, 3.
            Assert.Equal(3f, read.Duration);

            // A file with no keys reads as an empty curve, which gives 0.
            ValueAnimation none = new ValueAnimation();
            none.Keys.Clear();
            none.SaveToXml(file);
            read.ReadFromXml(file);
            File.Delete(file);
            Assert.Empty(read.Keys);
            Assert.Equal(0f, read.GetValueAtTime(1));
        }

        [Fact]
        public void GetValueAtTimeInterpolatesAndClamps()
        {
            ValueAnimation anim = Curve();
            // Time 0.5 is halfway from (0,0) to (1,2), giving 1. Time 2 is halfway from (1,2) to
            // (3,-2), giving 0. Times before the start clamp to 0 and times past the end clamp to
            // -2.
            Assert.Equal(1f, anim.GetValueAtTime(0.5f), 4);
            Assert.Equal(0f, anim.GetValueAtTime(2f), 4);
            Assert.Equal(0f, anim.GetValueAtTime(-1f), 4);
            Assert.Equal(-2f, anim.GetValueAtTime(10f), 4);

            anim.Loop = true;
            // With Loop on, 3.5 wraps by the duration of 3 to 0.5, giving 1.
            Assert.Equal(1f, anim.GetValueAtTime(3.5f), 4);

            // A curve of one key holds that key's value, as the device server builds it.
            ValueAnimation lone = new ValueAnimation();
            lone.Keys.Clear();
            lone.Keys.Add(new ValueKey(1, 0));
            Assert.Equal(1f, lone.GetValueAtTime(5f), 4);

            // A second key at a time that has one already holds its own value there.
            anim.Loop = false;
            anim.Keys.Add(new ValueKey(0.75f, 0));
            // The added key sits at time 0 next to (0,0), and its value, 0.75, wins at that time.
            Assert.Equal(0.75f, anim.GetValueAtTime(0));
        }

        [Fact]
        public void ChangingAKeyTimeKeepsKeysSorted()
        {
            ValueAnimation anim = Curve();
            ValueKey key = anim.Keys[1];
            // Setting Time alone moves the key to its sorted place.
            key.Time = 5;

            Assert.Equal(2, anim.Keys.IndexOf(key));
            Assert.Equal(new float[] { 0, 3, 5 }, new[] { anim.Keys[0].Time, anim.Keys[1].Time, anim.Keys[2].Time });
            Assert.Equal(5f, anim.Duration);
            // Time 4 is halfway from (3,-2) to (5,2), giving 0.
            Assert.Equal(0f, anim.GetValueAtTime(4f), 4);
        }
    }
}
