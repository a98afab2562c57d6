/*
 * Tests the data access layer against the seeded database. It covers searches by patient ID and by
 * hospital plus local ID, SQL formatting that gives a table an alias, error returns and
 * exceptions, and the logon state. The constructor reseeds before every fact, so each test starts
 * from the same rows.
 */
using System;
using System.Data.Common;
using BodyNaviCtrl.DataAccess.Database;
using BodyNaviCtrl.DataAccess.DataSet;
using Xunit;

namespace BodyNaviCtrl.Tests
{
    public class DBAccessTests
    {
        public DBAccessTests()
        {
            PatientRecords.Seed();
        }

        /// <summary>
        /// Logs on with the fixture account; the logon itself must succeed for the query tests to
        /// mean anything.
        /// </summary>
        static DBAccess LoggedOn()
        {
            DBAccess db = new DBAccess();
            db.LogOn( PatientRecords.Server, PatientRecords.User, PatientRecords.Password );
            return db;
        }

        [Fact]
        public void ByPatientIdListsThePartsRecordsInDateOrder()
        {
            BodyNaviItemList list = new BodyNaviItemList();
            // A return of 0 means success, and the list is filled in place.
            Assert.Equal( 0, LoggedOn().SearchBodyNavigationInfo( "TP1", "TPA", list ) );

            Assert.Equal( 2, list.Count );
            // The 住院 record is earlier than the 门诊 one, so results come in ascending time order.
            Assert.Equal( "住院", list[0].TypeName );
            // TopicList is the formatted time, hospital name, hospital alias, then the ACT_TOPIC
            // parts split on ';'.
            Assert.Equal( new[] { "2024-01-05 08:00:00", "第二医院", "二院", "入院" }, list[0].TopicList );
            // IndexList is patient ID, hospital code, local ID, then the ACT_INDEX_EX parts.
            Assert.Equal( new[] { "TP1", "TH2", "TL2", "B1" }, list[0].IndexList );
            Assert.Equal( "门诊", list[1].TypeName );
            Assert.Equal( new[] { "2024-03-02 09:30:00", "第一医院", "一院", "头痛", "复诊" }, list[1].TopicList );
            // The 门诊 item ends with an extra entry holding only the date.
            Assert.Equal( new[] { "TP1", "TH1", "TL1", "A1", "A2", "2024-03-02" }, list[1].IndexList );
        }

        [Fact]
        public void ByLocalIdListsTheRecordsOfEveryHospital()
        {
            BodyNaviItemList list = new BodyNaviItemList();
            // TL1 at TH1 resolves to TP1, and the results include TH2's record as well.
            Assert.Equal( 0, LoggedOn().SearchBodyNavigationInfo( "TH1", "TL1", "TPA", list ) );

            Assert.Equal( new[] { "住院", "门诊" }, list.ConvertAll( bni => bni.TypeName ) );
            Assert.Equal( new[] { "TP1", "TH2", "TL2", "B1" }, list[0].IndexList );
        }

        /// <summary>
        /// A subclass exposes the protected connection and FormatSQL so that raw SQL can be run.
        /// </summary>
        class SqlRunner : DBAccess
        {
            public object Scalar( string sql, params object[] tblCols )
            {
                using ( DbCommand command = DbConnection.CreateCommand() )
                {
                    // FormatSQL puts the column and table objects into the {0} and {1}
                    // placeholders.
                    command.CommandText = FormatSQL( sql, tblCols );
                    return command.ExecuteScalar();
                }
            }
        }

        [Fact]
        public void FormatSqlGivesATableWithoutAliasAValidOne()
        {
            SqlRunner db = new SqlRunner();
            db.LogOn( PatientRecords.Server, PatientRecords.User, PatientRecords.Password );
            MEDNA.ILL_PART_INDEXDataTable table = new MEDNA.ILL_PART_INDEXDataTable();
            table.Namespace = "MEDNA";

            // Five index rows are seeded for TP1. The count comes back as a 64-bit value, so the
            // expected value is written as 5L.
            Assert.Equal( 5L, db.Scalar( "select count({0}) from {1} where {0}='TP1'", table.PATIENT_IDColumn, table ) );
            // The table had no alias, so formatting must assign one between 1 and 30 characters
            // long.
            Assert.InRange( table.Alias.Length, 1, 30 );
        }

        [Fact]
        public void ErrorPaths()
        {
            DBAccess db = new DBAccess();
            // A null list returns -1 before any connection is used.
            Assert.Equal( -1, db.SearchBodyNavigationInfo( "TP1", "TPA", null ) );
            Assert.Equal( -1, db.SearchBodyNavigationInfo( "TH1", "TL1", "TPA", null ) );

            // Searching without a logon throws, with the 数据访问错误 prefix on the message.
            Exception notLoggedOn = Assert.Throws<Exception>( () => db.SearchBodyNavigationInfo( "TP1", "TPA", new BodyNaviItemList() ) );
            Assert.StartsWith( "数据访问错误", notLoggedOn.Message );

            // A failed logon wraps the provider's DbException as the inner exception.
            Exception wrongPassword = Assert.Throws<Exception>( () => db.LogOn( PatientRecords.Server, PatientRecords.User, "wrong" ) );
            Assert.IsAssignableFrom<DbException>( wrongPassword.InnerException );
        }

        [Fact]
        public void LogOffFollowsTheConnection()
        {
            DBAccess db = new DBAccess();
            Assert.False( db.IsActive() );
            // LogOff with no open connection returns -1.
            Assert.Equal( -1, db.LogOff() );

            Assert.Equal( 0, db.LogOn( PatientRecords.Server, PatientRecords.User, PatientRecords.Password ) );
            Assert.True( db.IsActive() );
            Assert.Equal( 0, db.LogOff() );
            Assert.False( db.IsActive() );
        }
    }
}
