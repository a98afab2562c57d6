// Stand-in for the OLE DB connection that DBBase makes (Oracle's MSDAORA provider, Windows only;
// Mono's OleDbConnection is not implemented). Compiled into the library, it takes the place of
// System.Data's type (warning CS0436) and hands on to Npgsql: the connection string's user id and
// password log on to this machine's PostgreSQL server (localhost, default port, the user's default
// database), which replaces the Oracle server named by the data source.
using System.Data.Common;
using Npgsql;

namespace System.Data.OleDb
{
    public class OleDbConnection : DbConnection
    {
        private readonly NpgsqlConnection m_Connection = new NpgsqlConnection();
        private string m_ConnectionString = "";

        public override string ConnectionString
        {
            get { return m_ConnectionString; }
            set
            {
                DbConnectionStringBuilder oleDb = new DbConnectionStringBuilder();
                oleDb.ConnectionString = value;
                NpgsqlConnectionStringBuilder postgres = new NpgsqlConnectionStringBuilder();
                postgres.Host = "localhost";
                postgres.Username = (string)oleDb["user id"];
                postgres.Password = (string)oleDb["password"];
                m_Connection.ConnectionString = postgres.ConnectionString;
                m_ConnectionString = value;
            }
        }

        public override ConnectionState State
        {
            get { return m_Connection.State; }
        }

        public override void Open()
        {
            m_Connection.Open();
        }

        public override void Close()
        {
            m_Connection.Close();
        }

        protected override DbCommand CreateDbCommand()
        {
            return m_Connection.CreateCommand();
        }

        public override string Database
        {
            get { throw new NotSupportedException(); }
        }

        public override string DataSource
        {
            get { throw new NotSupportedException(); }
        }

        public override string ServerVersion
        {
            get { throw new NotSupportedException(); }
        }

        public override void ChangeDatabase( string databaseName )
        {
            throw new NotSupportedException();
        }

        protected override DbTransaction BeginDbTransaction( IsolationLevel isolationLevel )
        {
            throw new NotSupportedException();
        }
    }
}
