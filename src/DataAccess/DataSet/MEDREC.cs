/*
 * Describes the MEDREC data set. Its table maps a hospital code plus a local patient ID to a
 * single patient ID. A search by hospital and local ID resolves to that patient ID first, which is
 * why the test also returns records from other hospitals.
 */
using System;
using System.Data;

namespace BodyNaviCtrl.DataAccess.DataSet
{
    /// <summary>
    /// MEDREC模式（病历）
    /// </summary>
    public class MEDREC : System.Data.DataSet
    {
        public MEDREC()
        {
            this.DataSetName = "MEDREC";
            this.Namespace = "MEDREC";
        }

        /// <summary>
        /// 病人ID对照表
        /// </summary>
        public class PAT_ID_MAPDataTable : DataTable, IAlias
        {
            public PAT_ID_MAPDataTable()
                : base("PAT_ID_MAP")
            {
                Columns.Add("PATIENT_ID", typeof(string));
                Columns.Add("HOSPITAL_CODE", typeof(string));
                // One patient ID can have several rows, one for each hospital.
                Columns.Add("PATIENT_LOCAL_ID", typeof(string));
            }

            public string Alias { get; set; }

            public DataColumn PATIENT_IDColumn { get { return Columns["PATIENT_ID"]; } }

            public DataColumn HOSPITAL_CODEColumn { get { return Columns["HOSPITAL_CODE"]; } }

            public DataColumn PATIENT_LOCAL_IDColumn { get { return Columns["PATIENT_LOCAL_ID"]; } }
        }
    }
}
