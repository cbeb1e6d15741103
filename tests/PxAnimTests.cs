using System.IO;
using PxAnim;
using Xunit;

namespace NORTALIA.Tests
{
    public class PxAnimTests
    {
        static ValueAnimation Curve()
        {
            // Keys (0,0), (1,2), (3,-2): the first key is the one every animation starts with.
            ValueAnimation anim = new ValueAnimation();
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
            Assert.Equal(3f, read.Duration);
        }

        [Fact]
        public void GetValueAtTimeInterpolatesAndClamps()
        {
            ValueAnimation anim = Curve();
            Assert.Equal(1f, anim.GetValueAtTime(0.5f), 4);
            Assert.Equal(0f, anim.GetValueAtTime(2f), 4);
            Assert.Equal(0f, anim.GetValueAtTime(-1f), 4);
            Assert.Equal(-2f, anim.GetValueAtTime(10f), 4);

            anim.Loop = true;
            Assert.Equal(1f, anim.GetValueAtTime(3.5f), 4);

            // A curve of one key holds that key's value, as the device server builds it.
            ValueAnimation lone = new ValueAnimation();
            lone.Keys.Clear();
            lone.Keys.Add(new ValueKey(1, 0));
            Assert.Equal(1f, lone.GetValueAtTime(5f), 4);
        }

        [Fact]
        public void ChangingAKeyTimeKeepsKeysSorted()
        {
            ValueAnimation anim = Curve();
            ValueKey key = anim.Keys[1];
            key.Time = 5;

            Assert.Equal(2, anim.Keys.IndexOf(key));
            Assert.Equal(new float[] { 0, 3, 5 }, new[] { anim.Keys[0].Time, anim.Keys[1].Time, anim.Keys[2].Time });
            Assert.Equal(5f, anim.Duration);
            Assert.Equal(0f, anim.GetValueAtTime(4f), 4);
        }
    }
}
