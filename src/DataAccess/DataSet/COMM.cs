/*
 * Describes the COMM data set. Its one table holds hospitals as three string columns: code, full
 * name and alias. The column properties look columns up by name, and Alias holds the name the
 * table is given inside SQL.
 */
using System;
using System.Data;

namespace BodyNaviCtrl.DataAccess.DataSet
{
    /// <summary>
    /// COMM模式（公共）
    /// </summary>
    public class COMM : System.Data.DataSet
    {
        public COMM()
        {
            this.DataSetName = "COMM";
            // Namespace matches the database schema that holds the table, as in
            // COMM.HOSPITAL_INDEX in the test fixture.
            this.Namespace = "COMM";
        }

        /// <summary>
        /// 医院索引表
        /// </summary>
        public class HOSPITAL_INDEXDataTable : DataTable, IAlias
        {
            public HOSPITAL_INDEXDataTable()
                : base("HOSPITAL_INDEX")
            {
                Columns.Add("HOSPITAL_CODE", typeof(string));
                Columns.Add("HOSPITAL", typeof(string));
                Columns.Add("HOSPITAL_ALIAS", typeof(string));
            }

            /// <summary>
            /// Alias starts as null, and SQL formatting can fill it in later.
            /// </summary>
            public string Alias { get; set; }

            public DataColumn HOSPITAL_CODEColumn { get { return Columns["HOSPITAL_CODE"]; } }

            public DataColumn HOSPITALColumn { get { return Columns["HOSPITAL"]; } }

            public DataColumn HOSPITAL_ALIASColumn { get { return Columns["HOSPITAL_ALIAS"]; } }
        }
    }
}
