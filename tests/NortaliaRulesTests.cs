/*
 * Tests NORTALIADataStream framing and Stepper movement. The stream must raise one command per
 * frame made by GetCommand, whether the frame is split over two Append calls, shares a call with
 * another frame, or has empty args. Run sets a stepper's target, then calls Update with a clock
 * that rises by 1 per call, and after each call records the coil bits and the angle.
 */
using System.Collections.Generic;
using NORTALIA.Control;
using Pixel.Server.Clients;
using Pixel.Server.Utils;
using Xunit;

namespace NORTALIA.Tests
{
    public class NortaliaRulesTests
    {
        [Fact]
        public void DataStreamFramesSplitJoinedAndEmptyArgs()
        {
            List<string> cmds = new List<string>();
            // The handler receives each command's name and args as e.Name and e.Data.
            NORTALIADataStream stream = new NORTALIADataStream(null, (c, e) => cmds.Add(e.Name + "|" + e.Data));
            byte[] one = stream.GetCommand("sang", "1.500;2.000");
            byte[] two = stream.GetCommand("get", "config");
            byte[] empty = stream.GetCommand("stop_program", "");

            // After the first 5 bytes of the frame, no command is raised until the rest arrives.
            stream.Append(new List<byte>(one).GetRange(0, 5).ToArray());
            Assert.Empty(cmds);
            stream.Append(new List<byte>(one).GetRange(5, one.Length - 5).ToArray());
            Assert.Equal(new[] { "sang|1.500;2.000" }, cmds);

            List<byte> both = new List<byte>(two);
            both.AddRange(empty);
            stream.Append(both.ToArray());
            Assert.Equal(new[] { "sang|1.500;2.000", "get|config", "stop_program|" }, cmds);

            // Two split markers: the args are the piece after the first, not a copy from the start.
            stream.Append(stream.GetCommand("set", "a\u001b\u0003b"));
            Assert.Equal("set|a", cmds[3]);
        }

        /// <summary>
        /// The clock is shared across Run calls, so a second Run on the same stepper keeps passing
        /// later times.
        /// </summary>
        double clock = 0;

        List<string> Run(Stepper s, float target, int updates)
        {
            List<string> seen = new List<string>();
            // Setting CurrentAngle sets the target; reading it gives the position reached so far,
            // which moves one step per Update.
            s.CurrentAngle = target;
            for (int i = 1; i <= updates; i++)
            {
                s.Update(++clock);
                seen.Add(s.GetBitsString() + "@" + s.CurrentAngle);
            }
            return seen;
        }

        [Fact]
        public void StepperHalfStepsForwardAndBackward()
        {
            Stepper s = new Stepper();
            s.StepAngle = 1;
            // 2.7 snaps to 2.5: two whole steps, then a half step with two coils on.
            Assert.Equal(new[] { "0100@1", "0010@2", "0011@2.5", "0011@2.5" }, Run(s, 2.7f, 4));
            // Going back from 2.5 to 0.5 gives 2, then 1, then a half step to 0.5 with coils 1100.
            Assert.Equal(new[] { "0010@2", "0100@1", "1100@0.5", "1100@0.5" }, Run(s, 0.5f, 4));
        }

        [Fact]
        public void StepperFullStepsOneCoilAStep()
        {
            Stepper s = new Stepper();
            s.StepAngle = 2;
            s.HalfStep = false;
            // 5 snaps to 4 in full steps.
            Assert.Equal(new[] { "0100@2", "0010@4", "0010@4" }, Run(s, 5, 3));
            // With full steps of 2, the lit coil follows the angle: 0 gives 1000, 2 gives 0100, 4
            // gives 0010, and -2 wraps round to 0001.
            Assert.Equal(new[] { "0100@2", "1000@0", "0001@-2", "0001@-2" }, Run(s, -2, 4));
        }
    }
}
