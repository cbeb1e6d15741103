/*
 * Holds one animation's keys in a single Keys table of Time and Value floats. The table has no ID
 * column and no key, so keys with the same Time may repeat, and their order is the order they were
 * added.
 */
using System.Data;

namespace PxAnim.Data
{
    /// <summary>
    /// Typed data set of an animation's keys: table Keys with Time and Value.
    /// </summary>
    public class ValueAnimationDataSet : DataSet
    {
        public ValueAnimationDataSet()
        {
            DataSetName = "ValueAnimationDataSet";
            Tables.Add(new KeysDataTable());
        }

        public KeysDataTable Keys
        {
            get { return (KeysDataTable)Tables["Keys"]; }
        }

        public class KeysDataTable : TypedDataTable<KeysRow>
        {
            public KeysDataTable() : base("Keys")
            {
                Columns.Add("Time", typeof(float));
                Columns.Add("Value", typeof(float));
            }

            public KeysRow AddKeysRow(float time, float value)
            {
                // Time fills the first column and value the second, by position.
                return AddRow(time, value);
            }
        }

        public class KeysRow : DataRow
        {
            public KeysRow(DataRowBuilder builder) : base(builder) { }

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
