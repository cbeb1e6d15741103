/*
 * Holds one program in three tables: Info with a device name and ID, Anims with named curves, and
 * AnimsKeys with (Time, Value) keys. Each key is tied to its curve by AnimID through the
 * Anims_AnimsKeys relation. Only Anims has an auto-increment ID key; Info and AnimsKeys have no
 * key, so duplicate rows there go unchecked. A curve must be added before its keys, since
 * AddAnimsKeysRow reads the ID from the curve row.
 */
using System;
using System.Data;
using PxAnim.Data;

namespace NORTALIA.Control.Data
{
    /// <summary>
    /// Typed data set of a program: its device (Info) and one curve of keys per stepper (Anims -> AnimsKeys).
    /// </summary>
    public class ProgramDataSet : DataSet
    {
        public ProgramDataSet()
        {
            DataSetName = "ProgramDataSet";
            Tables.Add(new InfoDataTable());
            Tables.Add(new AnimsDataTable());
            Tables.Add(new AnimsKeysDataTable());
            // The relation's default foreign key requires each key's AnimID to match an existing
            // curve ID, and deleting a curve deletes its keys with it.
            Relations.Add("Anims_AnimsKeys", Anims.Columns["ID"], AnimsKeys.Columns["AnimID"]);
        }

        public InfoDataTable Info
        {
            get { return (InfoDataTable)Tables["Info"]; }
        }

        public AnimsDataTable Anims
        {
            get { return (AnimsDataTable)Tables["Anims"]; }
        }

        public AnimsKeysDataTable AnimsKeys
        {
            get { return (AnimsKeysDataTable)Tables["AnimsKeys"]; }
        }

        public class InfoDataTable : TypedDataTable<InfoRow>
        {
            public InfoDataTable() : base("Info")
            {
                Columns.Add("DeviceName", typeof(string));
                Columns.Add("DeviceID", typeof(int));
            }

            public InfoRow AddInfoRow(string deviceName, int deviceID)
            {
                // Info has no ID column, so the two values fill DeviceName and DeviceID by
                // position.
                return AddRow(deviceName, deviceID);
            }
        }

        public class AnimsDataTable : TypedDataTable<AnimsRow>
        {
            public AnimsDataTable() : base("Anims")
            {
                AddIDColumn();
                Columns.Add("Name", typeof(string));
            }

            public AnimsRow AddAnimsRow(string name)
            {
                return AddRow(null, name);
            }
        }

        public class AnimsKeysDataTable : TypedDataTable<AnimsKeysRow>
        {
            public AnimsKeysDataTable() : base("AnimsKeys")
            {
                Columns.Add("AnimID", typeof(int));
                Columns.Add("Time", typeof(float));
                Columns.Add("Value", typeof(float));
            }

            public AnimsKeysRow AddAnimsKeysRow(AnimsRow anim, float time, float value)
            {
                // Copies the curve's auto-assigned ID, so the keys of the first curve added get
                // AnimID 1.
                return AddRow(anim["ID"], time, value);
            }
        }

        public class InfoRow : DataRow
        {
            public InfoRow(DataRowBuilder builder) : base(builder) { }

            public int DeviceID
            {
                get { return (int)this["DeviceID"]; }
            }
        }

        public class AnimsRow : DataRow
        {
            public AnimsRow(DataRowBuilder builder) : base(builder) { }

            public string Name
            {
                get { return (string)this["Name"]; }
            }

            public AnimsKeysRow[] GetAnimsKeysRows()
            {
                // Gives the curve's keys through the relation; nothing here sorts them by Time.
                return Array.ConvertAll(GetChildRows("Anims_AnimsKeys"), r => (AnimsKeysRow)r);
            }
        }

        public class AnimsKeysRow : DataRow
        {
            public AnimsKeysRow(DataRowBuilder builder) : base(builder) { }

            public float Time
            {
                get { return (float)this["Time"]; }
            }

            public float Value
            {
                get { return (float)this["Value"]; }
            }
        }
    }
}
