/*
 * Looks up body-part medical-record navigation entries for one patient and fills a caller-supplied
 * BodyNaviItemList, one item per database row. The two overloads differ only in how the patient is
 * identified: by patient ID, or by hospital code plus local ID resolved through a subquery. Both
 * join the same four tables, read the same nine columns and map each row the same way. They depend
 * on DBBase for the connection, FormatSQL, the reader helpers and the date format constants.
 * EscapeSqlString doubles single quotes in every value spliced into the SQL text.
 */
using System;
using System.Data.Common;

namespace BodyNaviCtrl.DataAccess.Database
{
    /// <summary>
    /// 提供数据访问功能
    /// </summary>
    public class DBAccess : DBBase
    {
        /// <summary>
        /// 按病人ID查询人体病历导航信息
        /// </summary>
        /// <param name="patientId">病人ID</param>
        /// <param name="bodyPartCode">部位代码</param>
        /// <param name="bodyNaviItemList">病历导航信息列表</param>
        /// <returns>0:成功</returns>
        public int SearchBodyNavigationInfo(
            string patientId, string bodyPartCode, BodyNaviItemList bodyNaviItemList)
        {
            // A null list is the only case that returns -1. The database is not touched, and every
            // other outcome is either 0 or an exception.
            if (bodyNaviItemList == null)
            {
                return -1;
            }
            // The list is cleared first, so results replace earlier contents. When no rows match,
            // the list ends up empty and 0 is still returned.
            bodyNaviItemList.Clear();

            // These typed datasets are built only to supply the Namespace assigned to each table
            // below.
            DataAccess.DataSet.MEDNA dsMedNa = new DataAccess.DataSet.MEDNA();
            DataAccess.DataSet.MEDREC dsMedRec = new DataAccess.DataSet.MEDREC();
            DataAccess.DataSet.COMM dsComm = new DataAccess.DataSet.COMM();

            DataAccess.DataSet.MEDNA.ILL_PART_INDEXDataTable tabIPI
                = new DataAccess.DataSet.MEDNA.ILL_PART_INDEXDataTable();
            tabIPI.Namespace = dsMedNa.Namespace;
            // Each table gets its dataset namespace and a distinct alias (t1–t4) before it is
            // handed to FormatSQL. Names such as PATIENT_ID and HOSPITAL_CODE occur in more than
            // one joined table.
            tabIPI.Alias = "t1";
            DataAccess.DataSet.MEDNA.ILL_PART_ACT_CODEDataTable tabIPAC
                = new DataAccess.DataSet.MEDNA.ILL_PART_ACT_CODEDataTable();
            tabIPAC.Namespace = dsMedNa.Namespace;
            tabIPAC.Alias = "t2";
            DataAccess.DataSet.COMM.HOSPITAL_INDEXDataTable tabHI
                = new DataAccess.DataSet.COMM.HOSPITAL_INDEXDataTable();
            tabHI.Namespace = dsComm.Namespace;
            tabHI.Alias = "t3";
            DataAccess.DataSet.MEDREC.PAT_ID_MAPDataTable tabPIM
                = new DataAccess.DataSet.MEDREC.PAT_ID_MAPDataTable();
            tabPIM.Namespace = dsMedRec.Namespace;
            tabPIM.Alias = "t4";

            // The result stays -1 until every row has been read without an exception.
            int retVal = -1;
            DbCommand myCommand = null;
            DbDataReader dbReader = null;
            try
            {
                //查询数据，用到的表有MEDNA.ILL_PART_INDEX、
                // MEDNA.ILL_PART_ACT_CODE、COMM.HOSPITAL_INDEX、
                // MEDREC.PAT_ID_MAP
                string strSQL = "select {0},{1},{2},{3},{4},{5},{6},{7},{8} from {9}, {10}, {11}, {12} where {13}='"
                    + EscapeSqlString(patientId) + "' and {14}='" + EscapeSqlString(bodyPartCode)
                    + "' and {15}={16} and {17}={18} and {19}={20} and {21}={22} order by {23} ";
                myCommand = this.DbConnection.CreateCommand();
                // Placeholder {n} takes the nth argument after strSQL, so reordering either side
                // breaks the query. The filter requires the index row's patient and part code to
                // match the inputs. It joins the action code to ILL_PART_ACT_CODE, patient ID and
                // hospital code to PAT_ID_MAP, and hospital code to HOSPITAL_INDEX. Rows are
                // ordered by action date-time.
                myCommand.CommandText = FormatSQL(strSQL,
                    tabIPAC.ACT_NAMEColumn,
                    tabIPI.ACT_DATE_TIMEColumn,
                    tabHI.HOSPITALColumn,
                    tabHI.HOSPITAL_ALIASColumn,
                    tabIPI.ACT_TOPICColumn,
                    tabPIM.PATIENT_IDColumn,
                    tabIPI.HOSPITAL_CODEColumn,
                    tabPIM.PATIENT_LOCAL_IDColumn,
                    tabIPI.ACT_INDEX_EXColumn,
                    tabIPI,
                    tabIPAC,
                    tabHI,
                    tabPIM,
                    tabIPI.PATIENT_IDColumn,
                    tabIPI.PART_CODEColumn,
                    tabIPI.ACT_CODEColumn,
                    tabIPAC.ACT_CODEColumn,
                    tabIPI.PATIENT_IDColumn,
                    tabPIM.PATIENT_IDColumn,
                    tabIPI.HOSPITAL_CODEColumn,
                    tabPIM.HOSPITAL_CODEColumn,
                    tabIPI.HOSPITAL_CODEColumn,
                    tabHI.HOSPITAL_CODEColumn,
                    tabIPI.ACT_DATE_TIMEColumn);
                dbReader = myCommand.ExecuteReader();
                // Each result row becomes exactly one BodyNaviItem, appended in the query's
                // date-time order.
                while (dbReader.Read())
                {
                    int i = 0;
                    BodyNaviItem bodyNaviItemTemp = new BodyNaviItem();
                    // The item is added to the list before its fields are filled. An exception
                    // partway through a row therefore leaves a partly filled item behind.
                    bodyNaviItemList.Add(bodyNaviItemTemp);
                    // The column index i walks the select list in order: action name, date-time,
                    // hospital, hospital alias, topic, mapped patient ID, hospital code, local ID,
                    // extra index.
                    bodyNaviItemTemp.TypeName = GetStringValue(dbReader, i++);
                    // The date-time is read once and reused, first as the leading topic entry and
                    // again for the outpatient date below.
                    DateTime dtTemp = GetDateTimeValue(dbReader, i++).Value;
                    bodyNaviItemTemp.TopicList.Add(dtTemp.ToString(DATE_TIME_FORMAT));
                    bodyNaviItemTemp.TopicList.Add(GetStringValue(dbReader, i++));
                    bodyNaviItemTemp.TopicList.Add(GetStringValue(dbReader, i++));
                    string strTopic = GetStringValue(dbReader, i++);
                    // The topic column holds semicolon-separated parts, each becoming one topic
                    // entry. "A;B" adds two entries, while an empty string adds one empty entry.
                    string[] strTopicParts = strTopic.Split(';');
                    int j, jMax;
                    for (j = 0, jMax = strTopicParts.GetLength(0); j < jMax; j++)
                    {
                        bodyNaviItemTemp.TopicList.Add(strTopicParts[j]);
                    }
                    // IndexList always starts with patient ID, hospital code and local ID, in that
                    // order, followed by the extra index parts.
                    bodyNaviItemTemp.IndexList.Add(GetStringValue(dbReader, i++));
                    bodyNaviItemTemp.IndexList.Add(GetStringValue(dbReader, i++));
                    bodyNaviItemTemp.IndexList.Add(GetStringValue(dbReader, i++));
                    string strIndexEx = GetStringValue(dbReader, i++);
                    // Splitting works as for the topic: "X;Y;Z" adds three index entries after the
                    // three fixed ones.
                    string[] strIndexExParts = strIndexEx.Split(';');
                    for (j = 0, jMax = strIndexExParts.GetLength(0); j < jMax; j++)
                    {
                        bodyNaviItemTemp.IndexList.Add(strIndexExParts[j]);
                    }
                    // Only items whose action name equals the outpatient type name get the date
                    // (without time) appended as a final index entry.
                    if (String.Compare(
                        bodyNaviItemTemp.TypeName, "门诊") == 0)
                    {
                        bodyNaviItemTemp.IndexList.Add(dtTemp.ToString(DATE_FORMAT));
                    }
                }

                retVal = 0;
            }
            catch (Exception err)
            {
                // Any failure is rethrown as a generic data access error. The message is prefixed
                // and the original exception is kept as the inner exception.
                throw new Exception("数据访问错误\r\n" + err.Message, err);
            }
            finally
            {
                // The reader is closed before the command is disposed, on both the success and the
                // exception paths.
                if (dbReader != null)
                {
                    dbReader.Close();
                }
                if (myCommand != null)
                {
                    myCommand.Dispose();
                }
            }
            return retVal;
        }

        /// <summary>
        /// 按病人的医院代码和住院号查询人体病历导航信息
        /// </summary>
        /// <param name="hospitalCode">医院代码</param>
        /// <param name="patientLocalId">住院号</param>
        /// <param name="bodyPartCode">部位代码</param>
        /// <param name="bodyNaviItemList">病历导航信息列表</param>
        /// <returns>0:成功</returns>
        public int SearchBodyNavigationInfo(
            string hospitalCode, string patientLocalId, string bodyPartCode, BodyNaviItemList bodyNaviItemList)
        {
            // Same contract as the patient-ID overload: a null list gives -1 and the list is
            // cleared before querying.
            if (bodyNaviItemList == null)
            {
                return -1;
            }
            bodyNaviItemList.Clear();

            DataAccess.DataSet.MEDNA dsMedNa = new DataAccess.DataSet.MEDNA();
            DataAccess.DataSet.MEDREC dsMedRec = new DataAccess.DataSet.MEDREC();
            DataAccess.DataSet.COMM dsComm = new DataAccess.DataSet.COMM();

            DataAccess.DataSet.MEDNA.ILL_PART_INDEXDataTable tabIPI
                = new DataAccess.DataSet.MEDNA.ILL_PART_INDEXDataTable();
            tabIPI.Namespace = dsMedNa.Namespace;
            tabIPI.Alias = "t1";
            DataAccess.DataSet.MEDNA.ILL_PART_ACT_CODEDataTable tabIPAC
                = new DataAccess.DataSet.MEDNA.ILL_PART_ACT_CODEDataTable();
            tabIPAC.Namespace = dsMedNa.Namespace;
            tabIPAC.Alias = "t2";
            DataAccess.DataSet.COMM.HOSPITAL_INDEXDataTable tabHI
                = new DataAccess.DataSet.COMM.HOSPITAL_INDEXDataTable();
            tabHI.Namespace = dsComm.Namespace;
            tabHI.Alias = "t3";
            DataAccess.DataSet.MEDREC.PAT_ID_MAPDataTable tabPIM
                = new DataAccess.DataSet.MEDREC.PAT_ID_MAPDataTable();
            tabPIM.Namespace = dsMedRec.Namespace;
            tabPIM.Alias = "t4";

            int retVal = -1;
            DbCommand myCommand = null;
            DbDataReader dbReader = null;
            try
            {
                //查询数据，用到的表有MEDNA.ILL_PART_INDEX、
                // MEDNA.ILL_PART_ACT_CODE、COMM.HOSPITAL_INDEX、
                // MEDREC.PAT_ID_MAP
                string strSQL = "select {0},{1},{2},{3},{4},{5},{6},{7},{8} from {9}, {10}, {11}, {12} where {13}='"
                    + EscapeSqlString(bodyPartCode) + "' and {14}=(select {15} from {16} where {17}='" + EscapeSqlString(patientLocalId)
                    + "' and {18}='" + EscapeSqlString(hospitalCode) + "') and {19}={20} and {21}={22} and {23}={24} and {25}={26} order by {27} ";
                myCommand = this.DbConnection.CreateCommand();
                // The subquery turns the local ID and hospital code into a patient ID from
                // PAT_ID_MAP. The outer query then matches the index rows on part code and that
                // patient ID. The mapping row joined per result must share the index row's
                // hospital code, so the returned local ID belongs to that row's hospital, not
                // necessarily to hospitalCode.
                myCommand.CommandText = FormatSQL(strSQL,
                    tabIPAC.ACT_NAMEColumn,
                    tabIPI.ACT_DATE_TIMEColumn,
                    tabHI.HOSPITALColumn,
                    tabHI.HOSPITAL_ALIASColumn,
                    tabIPI.ACT_TOPICColumn,
                    tabPIM.PATIENT_IDColumn,
                    tabIPI.HOSPITAL_CODEColumn,
                    tabPIM.PATIENT_LOCAL_IDColumn,
                    tabIPI.ACT_INDEX_EXColumn,
                    tabIPI,
                    tabIPAC,
                    tabHI,
                    tabPIM,
                    tabIPI.PART_CODEColumn,
                    tabPIM.PATIENT_IDColumn,
                    tabPIM.PATIENT_IDColumn,
                    tabPIM,
                    tabPIM.PATIENT_LOCAL_IDColumn,
                    tabPIM.HOSPITAL_CODEColumn,
                    tabIPI.PATIENT_IDColumn,
                    tabPIM.PATIENT_IDColumn,
                    tabIPI.HOSPITAL_CODEColumn,
                    tabPIM.HOSPITAL_CODEColumn,
                    tabIPI.ACT_CODEColumn,
                    tabIPAC.ACT_CODEColumn,
                    tabHI.HOSPITAL_CODEColumn,
                    tabPIM.HOSPITAL_CODEColumn,
                    tabIPI.ACT_DATE_TIMEColumn);
                dbReader = myCommand.ExecuteReader();
                while (dbReader.Read())
                {
                    // The select list is the same nine columns in the same order as the other
                    // overload, so the row mapping below is identical.
                    int i = 0;
                    BodyNaviItem bodyNaviItemTemp = new BodyNaviItem();
                    bodyNaviItemList.Add(bodyNaviItemTemp);
                    bodyNaviItemTemp.TypeName = GetStringValue(dbReader, i++);
                    DateTime dtTemp = GetDateTimeValue(dbReader, i++).Value;
                    bodyNaviItemTemp.TopicList.Add(dtTemp.ToString(DATE_TIME_FORMAT));
                    bodyNaviItemTemp.TopicList.Add(GetStringValue(dbReader, i++));
                    bodyNaviItemTemp.TopicList.Add(GetStringValue(dbReader, i++));
                    string strTopic = GetStringValue(dbReader, i++);
                    string[] strTopicParts = strTopic.Split(';');
                    int j, jMax;
                    for (j = 0, jMax = strTopicParts.GetLength(0); j < jMax; j++)
                    {
                        bodyNaviItemTemp.TopicList.Add(strTopicParts[j]);
                    }
                    bodyNaviItemTemp.IndexList.Add(GetStringValue(dbReader, i++));
                    bodyNaviItemTemp.IndexList.Add(GetStringValue(dbReader, i++));
                    bodyNaviItemTemp.IndexList.Add(GetStringValue(dbReader, i++));
                    string strIndexEx = GetStringValue(dbReader, i++);
                    string[] strIndexExParts = strIndexEx.Split(';');
                    for (j = 0, jMax = strIndexExParts.GetLength(0); j < jMax; j++)
                    {
                        bodyNaviItemTemp.IndexList.Add(strIndexExParts[j]);
                    }
                    if (String.Compare(
                        bodyNaviItemTemp.TypeName, "门诊") == 0)
                    {
                        // As in the other overload, only outpatient entries receive the date-only
                        // index entry.
                        bodyNaviItemTemp.IndexList.Add(dtTemp.ToString(DATE_FORMAT));
                    }
                }

                retVal = 0;
            }
            catch (Exception err)
            {
                throw new Exception("数据访问错误\r\n" + err.Message, err);
            }
            finally
            {
                if (dbReader != null)
                {
                    dbReader.Close();
                }
                if (myCommand != null)
                {
                    myCommand.Dispose();
                }
            }
            return retVal;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value">原始值</param>
        /// <returns>转义后的值</returns>
        private static string EscapeSqlString(string value)
        {
            // A null value passes through as null. String concatenation then turns it into an
            // empty string, so the SQL compares against ''.
            if (value == null)
            {
                return null;
            }
            // Each single quote is doubled so it stays inside the quoted SQL literal, for example
            // O'Brien becomes O''Brien.
            return value.Replace("'", "''");
        }
    }
}
