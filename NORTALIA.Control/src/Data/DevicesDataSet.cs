/*
 * Holds the devices and their steppers as two typed tables, linked from Devices.ID to
 * Steppers.DeviceID by the Devices_Steppers relation. Each table's constructor fixes its column
 * order, and the Add...Row helpers depend on it because TypedDataTable.AddRow fills columns by
 * position. The row classes read and write the columns by name. Both tables start with an
 * auto-increment ID key seeded at 1.
 */
using System;
using System.Data;
using PxAnim.Data;

namespace NORTALIA.Control.Data
{
    /// <summary>
    /// Typed data set of devices and their steppers (Devices -> Steppers by DeviceID).
    /// </summary>
    public class DevicesDataSet : DataSet
    {
        public DevicesDataSet()
        {
            DataSetName = "DevicesDataSet";
            Tables.Add(new DevicesDataTable());
            Tables.Add(new SteppersDataTable());
            // By default the relation also adds a foreign key constraint. Adding a stepper whose
            // DeviceID matches no device throws, and by the cascade rule deleting a device deletes
            // its steppers.
            Relations.Add("Devices_Steppers", Devices.Columns["ID"], Steppers.Columns["DeviceID"]);
        }

        public DevicesDataTable Devices
        {
            get { return (DevicesDataTable)Tables["Devices"]; }
        }

        public SteppersDataTable Steppers
        {
            get { return (SteppersDataTable)Tables["Steppers"]; }
        }

        public class DevicesDataTable : TypedDataTable<DevicesRow>
        {
            public DevicesDataTable() : base("Devices")
            {
                AddIDColumn();
                Columns.Add("Name", typeof(string));
                Columns.Add("Address", typeof(string));
            }

            public DevicesRow AddDevicesRow(string name, string address)
            {
                // The null ID keeps the auto-increment default, so the first device gets ID 1 and
                // the next gets 2. Name and address fill the second and third columns.
                return AddRow(null, name, address);
            }

            public DevicesRow FindByID(int id)
            {
                // Searches by the ID primary key and gives null when no row has that ID.
                return (DevicesRow)Rows.Find(id);
            }
        }

        public class SteppersDataTable : TypedDataTable<SteppersRow>
        {
            public SteppersDataTable() : base("Steppers")
            {
                AddIDColumn();
                Columns.Add("DeviceID", typeof(int));
                Columns.Add("Name", typeof(string));
                Columns.Add("StepAngle", typeof(float));
                Columns.Add("MinAngle", typeof(float));
                Columns.Add("MaxAngle", typeof(float));
            }

            /// <summary>
            /// The row is not in the table yet. Set DeviceID and the angles first, then pass it to
            /// AddSteppersRow, where the foreign key is checked.
            /// </summary>
            public SteppersRow NewSteppersRow()
            {
                return (SteppersRow)NewRow();
            }

            public void AddSteppersRow(SteppersRow row)
            {
                Rows.Add(row);
            }
        }

        public class DevicesRow : DataRow
        {
            public DevicesRow(DataRowBuilder builder) : base(builder) { }

            public int ID
            {
                get { return (int)this["ID"]; }
            }

            public string Name
            {
                get { return (string)this["Name"]; }
            }

            /// <summary>
            /// A device added with a null address keeps DBNull there, and this cast then throws
            /// InvalidCastException; Name behaves the same way.
            /// </summary>
            public string Address
            {
                get { return (string)this["Address"]; }
            }

            public SteppersRow[] GetSteppersRows()
            {
                return Array.ConvertAll(GetChildRows("Devices_Steppers"), r => (SteppersRow)r);
            }
        }

        public class SteppersRow : DataRow
        {
            public SteppersRow(DataRowBuilder builder) : base(builder) { }

            public int DeviceID
            {
                get { return (int)this["DeviceID"]; }
                set { this["DeviceID"] = value; }
            }

            public string Name
            {
                get { return (string)this["Name"]; }
                set { this["Name"] = value; }
            }

            public float StepAngle
            {
                get { return (float)this["StepAngle"]; }
                set { this["StepAngle"] = value; }
            }

            public float MinAngle
            {
                get { return (float)this["MinAngle"]; }
                set { this["MinAngle"] = value; }
            }

            public float MaxAngle
            {
                get { return (float)this["MaxAngle"]; }
                set { this["MaxAngle"] = value; }
            }
        }
    }
}
