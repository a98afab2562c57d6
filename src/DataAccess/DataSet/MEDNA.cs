/*
 * Describes the MEDNA data set with two tables. The first indexes each patient's records by body
 * part, hospital, record type and time. The second maps record type codes to their display names.
 * Column properties return columns by name, and Alias holds each table's name inside SQL.
 */
using System;
using System.Data;

namespace BodyNaviCtrl.DataAccess.DataSet
{
    /// <summary>
    /// MEDNA模式（病历导航）
    /// </summary>
    public class MEDNA : System.Data.DataSet
    {
        public MEDNA()
        {
            this.DataSetName = "MEDNA";
            // The namespace is used as the schema qualifier. A test sets a table's Namespace to
            // "MEDNA" and then queries MEDNA.ILL_PART_INDEX.
            this.Namespace = "MEDNA";
        }

        /// <summary>
        /// 部位病历索引表
        /// </summary>
        public class ILL_PART_INDEXDataTable : DataTable, IAlias
        {
            public ILL_PART_INDEXDataTable()
                : base("ILL_PART_INDEX")
            {
                // These columns are in the same order as the fixture's positional insert of seven
                // values.
                Columns.Add("PATIENT_ID", typeof(string));
                Columns.Add("HOSPITAL_CODE", typeof(string));
                Columns.Add("PART_CODE", typeof(string));
                Columns.Add("ACT_CODE", typeof(string));
                Columns.Add("ACT_DATE_TIME", typeof(DateTime));
                // The fixture stores several topics separated by ';'. The test for "头痛;复诊" expects
                // two separate entries in TopicList.
                Columns.Add("ACT_TOPIC", typeof(string));
                // The same ';' splitting applies here: "A1;A2" shows up in IndexList as A1 and A2.
                Columns.Add("ACT_INDEX_EX", typeof(string));
            }

            public string Alias { get; set; }

            public DataColumn PATIENT_IDColumn { get { return Columns["PATIENT_ID"]; } }

            public DataColumn HOSPITAL_CODEColumn { get { return Columns["HOSPITAL_CODE"]; } }

            public DataColumn PART_CODEColumn { get { return Columns["PART_CODE"]; } }

            public DataColumn ACT_CODEColumn { get { return Columns["ACT_CODE"]; } }

            public DataColumn ACT_DATE_TIMEColumn { get { return Columns["ACT_DATE_TIME"]; } }

            public DataColumn ACT_TOPICColumn { get { return Columns["ACT_TOPIC"]; } }

            public DataColumn ACT_INDEX_EXColumn { get { return Columns["ACT_INDEX_EX"]; } }
        }

        /// <summary>
        /// 病历类型代码表
        /// </summary>
        public class ILL_PART_ACT_CODEDataTable : DataTable, IAlias
        {
            /// <summary>
            /// ACT_NAME is the text that tests read back as the item's TypeName, for example "门诊"
            /// for code TMZ.
            /// </summary>
            public ILL_PART_ACT_CODEDataTable()
                : base("ILL_PART_ACT_CODE")
            {
                Columns.Add("ACT_CODE", typeof(string));
                Columns.Add("ACT_NAME", typeof(string));
            }

            public string Alias { get; set; }

            public DataColumn ACT_CODEColumn { get { return Columns["ACT_CODE"]; } }

            public DataColumn ACT_NAMEColumn { get { return Columns["ACT_NAME"]; } }
        }
    }
}
