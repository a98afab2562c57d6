/*
 * Seeds fixed test rows on the local PostgreSQL server through Npgsql and counts the sessions the
 * test login holds. Test parallelism is turned off for the whole assembly, because every test
 * class deletes and reinserts the same shared rows. Call Seed before a test reads data.
 */
using System;
using Npgsql;
using Xunit;

[assembly: CollectionBehavior( DisableTestParallelization = true )]

namespace BodyNaviCtrl.Tests
{
    /// <summary>
    /// Fixture rows on the PostgreSQL server that stubs/postgres.sh starts: patient TP1, local ID TL1
    /// at hospital TH1 and TL2 at TH2; part TPA has a 门诊 and a 住院 record, part TPB one record of
    /// each other kind.
    /// </summary>
    static class PatientRecords
    {
        /// <summary>
        /// Server is only passed to LogOn. The connection string below ignores it and always uses
        /// localhost.
        /// </summary>
        public const string Server = "VM_VMIAS_VICO";
        public const string User = "system";
        public const string Password = "YOUR_DB_PASSWORD";
        /// <summary>
        /// No database is named, so the login's default database is used.
        /// </summary>
        const string ConnectionString = "Host=localhost;Username=" + User + ";Password=" + Password;

        /// <summary>
        /// Deletes the fixture rows before inserting them, so running Seed again gives the same
        /// data instead of duplicate keys or rows.
        /// </summary>
        public static void Seed()
        {
            using ( NpgsqlConnection connection = new NpgsqlConnection( ConnectionString ) )
            {
                connection.Open();
                Execute( connection, "delete from MEDNA.ILL_PART_INDEX where PATIENT_ID = @p0", "TP1" );
                Execute( connection, "delete from MEDREC.PAT_ID_MAP where PATIENT_ID = @p0", "TP1" );
                // Casting the array to object binds it as the single parameter p0 for any(),
                // instead of spreading it across the params list.
                Execute( connection, "delete from MEDNA.ILL_PART_ACT_CODE where ACT_CODE = any(@p0)", (object)new[] { "TZY", "TMZ", "TJC", "TJY", "TSS" } );
                Execute( connection, "delete from COMM.HOSPITAL_INDEX where HOSPITAL_CODE = any(@p0)", (object)new[] { "TH1", "TH2" } );

                string actCode = "insert into MEDNA.ILL_PART_ACT_CODE values (@p0, @p1)";
                Execute( connection, actCode, "TZY", "住院" );
                Execute( connection, actCode, "TMZ", "门诊" );
                Execute( connection, actCode, "TJC", "检查" );
                Execute( connection, actCode, "TJY", "检验" );
                Execute( connection, actCode, "TSS", "手术" );
                string hospital = "insert into COMM.HOSPITAL_INDEX values (@p0, @p1, @p2)";
                Execute( connection, hospital, "TH1", "第一医院", "一院" );
                Execute( connection, hospital, "TH2", "第二医院", "二院" );
                string idMap = "insert into MEDREC.PAT_ID_MAP values (@p0, @p1, @p2)";
                Execute( connection, idMap, "TP1", "TH1", "TL1" );
                Execute( connection, idMap, "TP1", "TH2", "TL2" );
                string index = "insert into MEDNA.ILL_PART_INDEX values (@p0, @p1, @p2, @p3, @p4, @p5, @p6)";
                // Topics and index entries are stored as ';'-separated lists that the search
                // splits into separate entries.
                Execute( connection, index, "TP1", "TH1", "TPA", "TMZ", new DateTime( 2024, 3, 2, 9, 30, 0 ), "头痛;复诊", "A1;A2" );
                Execute( connection, index, "TP1", "TH2", "TPA", "TZY", new DateTime( 2024, 1, 5, 8, 0, 0 ), "入院", "B1" );
                Execute( connection, index, "TP1", "TH1", "TPB", "TJC", new DateTime( 2024, 2, 1, 10, 0, 0 ), "CT", "C1" );
                Execute( connection, index, "TP1", "TH1", "TPB", "TJY", new DateTime( 2024, 2, 1, 11, 0, 0 ), "血常规", "D1" );
                Execute( connection, index, "TP1", "TH2", "TPB", "TSS", new DateTime( 2024, 2, 3, 14, 0, 0 ), "阑尾切除", "E1" );
            }
        }

        /// <summary>
        /// Sessions that the login role holds on the server, this count's own among them.
        /// </summary>
        public static long Sessions()
        {
            // The count includes this method's own connection, so callers compare counts with each
            // other instead of expecting zero.
            using ( NpgsqlConnection connection = new NpgsqlConnection( ConnectionString ) )
            using ( NpgsqlCommand command = new NpgsqlCommand( "select count(*) from pg_stat_activity where usename = @p0", connection ) )
            {
                connection.Open();
                command.Parameters.AddWithValue( "p0", User );
                // count(*) returns bigint, which comes back as long.
                return (long)command.ExecuteScalar();
            }
        }

        static void Execute( NpgsqlConnection connection, string sql, params object[] values )
        {
            using ( NpgsqlCommand command = new NpgsqlCommand( sql, connection ) )
            {
                for ( int i = 0; i < values.Length; i++ )
                {
                    // AddWithValue infers the database type from the value, so a DateTime is bound
                    // as a timestamp.
                    command.Parameters.AddWithValue( "p" + i, values[i] );
                }
                command.ExecuteNonQuery();
            }
        }
    }
}
