/*
 * Carries one player's motion snapshot: position, rotation, velocity, angular velocity and a time
 * value. It has two encodings. The first is an XML <ps> element with a t attribute and four
 * self-closing children p, r, v, a, built from the structs' attribute text. The second is a
 * 56-byte binary block of 14 floats. FromXml is the reverse of GetXml and SetData is the reverse
 * of GetData, so the element order and byte offsets in each pair must change together.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using Pixel.Server.Utils;

namespace Pixel.Server.Clients.DogFight.Data.Requests
{
    public class PlayerStateReq
    {

        [XmlDataSerialize]public Vector3 Position;
        [XmlDataSerialize]public Quaternion Rotation;
        [XmlDataSerialize]public Vector3 Velocity;
        [XmlDataSerialize]public Vector3 AngularVelocity;
        [XmlDataSerialize]public Single UpdateTime;

        #region  Constructors

        public PlayerStateReq()
        {
            Position = new Vector3(0f, 0f, 0f);
            Rotation = new Quaternion(0f, 0f, 0f, 0f);
            Velocity = new Vector3(0f, 0f, 0f);
            AngularVelocity = new Vector3(0f, 0f, 0f);
            UpdateTime = 0f;
        }

        public PlayerStateReq(Vector3 pos, Quaternion rot, Vector3 vel,
            Vector3 angularVel, Single updateTime)
        {
            Position = pos;
            Rotation = rot;
            Velocity = vel;
            AngularVelocity = angularVel;
            UpdateTime = updateTime;
        }

        #endregion

        public string GetDataString()
        {
            return "";
        }

        public string GetXml() { return GetXml(""); }

        public string GetXml(string args)
        {

            // The extra attributes follow a space. GetXml("id=\"3\"") starts <ps id="3" t="...">,
            // while an empty args leaves two spaces before t.
            string xa = " " + args;

            string x = "<ps" + xa + " t=\"" + Conv.SingleToStr(UpdateTime) + "\">";

            // Each struct's ToString starts with a space and ends with " />", so this yields <p
            // x="1.000" y="2.000" z="3.000" />.
            x += "<p" + Position.ToString();
            x += "<r" + Rotation.ToString();
            x += "<v" + Velocity.ToString();
            x += "<a" + AngularVelocity.ToString();

            x += "</ps>";

            return x;

        }

        public static PlayerStateReq FromXml(string psXml)
        {
            var x = new XmlDocument();
            x.LoadXml(psXml);

            // The children are taken by position (0 = p, 1 = r, 2 = v, 3 = a) and their names are
            // never checked, so the order must match GetXml. A missing t attribute throws a
            // NullReferenceException.
            PlayerStateReq ps = new PlayerStateReq(
                XmlData.XmlNodeToVector3(x.FirstChild.ChildNodes[0]),
                XmlData.XmlNodeToQuaternion(x.FirstChild.ChildNodes[1]),
                XmlData.XmlNodeToVector3(x.FirstChild.ChildNodes[2]),
                XmlData.XmlNodeToVector3(x.FirstChild.ChildNodes[3]),
                Conv.StringToSingle(x.FirstChild.Attributes["t"].Value)
            );

            return ps;
        }

        public byte[] GetData() { return GetData(new byte[] { }); }

        public byte[] GetData(byte[] appendBytes)
        {
            // The capacity is 13*4 + 2*1 = 54 bytes and only sets a starting size. The list grows
            // to the 56 bytes written plus appendBytes.
            List<byte> result = new List<byte>(13 * sizeof(float) + 2 * sizeof(bool));

            // The layout is: bytes 0-3 time, 4-15 position, 16-31 rotation, 32-43 velocity, 44-55
            // angular velocity, then any appended bytes.
            result.AddRange(BitConverter.GetBytes(UpdateTime));
            result.AddRange(Position.GetData());
            result.AddRange(Rotation.GetData());
            result.AddRange(Velocity.GetData());
            result.AddRange(AngularVelocity.GetData());
            result.AddRange(appendBytes);

            return result.ToArray();
        }

        public void SetData(byte[] data)
        {
            // Input under 56 bytes leaves every field unchanged without an error. Bytes past 56,
            // such as those added by GetData(appendBytes), are ignored.
            if (data.Length < 14 * sizeof(float)) return;

            UpdateTime = BitConverter.ToSingle(data, 0);

            // v1 is reused for all three vectors. Each Array.Copy overwrites all 12 bytes before
            // the next SetData reads them.
            byte[] v1 = new byte[12];
            byte[] q1 = new byte[16];

            Array.Copy(data, sizeof(float), v1, 0, 12);
            // Position is a field, not a property, so SetData changes the stored struct in place
            // rather than a copy.
            Position.SetData(v1);

            Array.Copy(data, (4 * sizeof(float)), q1, 0, 16);
            Rotation.SetData(q1);

            Array.Copy(data, (8 * sizeof(float)), v1, 0, 12);
            Velocity.SetData(v1);

            Array.Copy(data, (11 * sizeof(float)), v1, 0, 12);
            AngularVelocity.SetData(v1);
        }



    }
}
