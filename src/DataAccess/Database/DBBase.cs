/*
 * Manages one lazily created database connection and builds SQL text for it. LogOn builds a
 * connection string for the connection's type and opens it, and LogOff closes it. GetAlias gives
 * each table a random alias once and stores it on the object, and FormatSQL uses those aliases so
 * tables and their columns line up in the same query. The reader helpers turn database nulls into
 * an empty string or a null DateTime.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Text;
using System.Data.OracleClient;
using BodyNaviCtrl.DataAccess.DataSet;

namespace BodyNaviCtrl.DataAccess.Database
{
	/// <summary>
	/// 数据库连接
	/// </summary>
	public class DBBase
	{
        /// <summary>
        /// The ORC_ formats are the Oracle masks for the same layouts, quoted so they can be pasted
        /// into SQL text.
        /// </summary>
        public const string DATE_FORMAT = @"yyyy-MM-dd";
        public const string ORC_DATE_FORMAT = @"'yyyy-MM-dd'";
        public const string DATE_TIME_FORMAT = @"yyyy-MM-dd HH:mm:ss";
        public const string ORC_DATE_TIME_FORMAT = @"'yyyy-MM-dd hh24:mi:ss'";

        private DbConnection dbConnection;
        protected DbConnection DbConnection
	    {
            get
            {
                if ( dbConnection == null )
                {
                    // The field is set nowhere else, so the connection is always an
                    // OleDbConnection.
                    dbConnection = new OleDbConnection();
                }
                return dbConnection;
            }
	    }

        protected string GetDbConnectionString( string server, string userId, string password )
        {
            string connectionString = "";
            // With the OleDb connection the second branch runs: server "S", user "u", password "p"
            // gives "provider=MSDAORA;data source=S;user id=u;password=p;". Any other connection
            // type gets an empty string.
            if ( DbConnection is OracleConnection )
            {
                connectionString = string.Format( "data source={0};user id={1};password={2};", server, userId, password );
            }
            else if ( DbConnection is OleDbConnection )
            {
                connectionString = string.Format( "provider=MSDAORA;data source={0};user id={1};password={2};", server, userId, password );
            }

            return connectionString;
        }

        /// <summary>
        /// 连接数据源
        /// </summary>
        /// <param name="serverName">The name of the server.</param>
        /// <param name="userName">Name of the user.</param>
        /// <param name="password">The password.</param>
        public int LogOn( string serverName, string userName, string password )
        {
            try
            {
                // An open connection is closed first because ADO.NET does not allow changing
                // ConnectionString while it is open.
                if ( DbConnection.State == ConnectionState.Open )
                {
                    DbConnection.Close();
                }

                DbConnection.ConnectionString = GetDbConnectionString( serverName, userName, password );

                DbConnection.Open();

                return 0;
            }
            catch ( DbException ex )
            {
                // Only DbException is wrapped, keeping its message; other exceptions pass through
                // unchanged.
                throw new Exception( ex.Message, ex );
            }
        }

        /// <summary>
        /// 断开数据源
        /// </summary>
        public int LogOff()
        {
            try
            {
                if ( DbConnection.State != ConnectionState.Open )
                {
                    // Returns -1 when there was nothing to close and 0 after closing.
                    return -1;
                }

                DbConnection.Close();

                return 0;
            }
            catch ( DbException ex )
            {
                throw new Exception( ex.Message, ex );
            }
        }

        /// <summary>
        /// 测试连通状态
        /// </summary>
        public bool IsActive()
        {
            return DbConnection.State == ConnectionState.Open;
        }

        protected static string GetAlias( IAlias alias )
        {
            if ( alias == null )
            {
                return "";
            }
            // The generated name is "t" plus 29 hex digits, 30 characters in all, and it is stored
            // on the object so later calls reuse it.
            if ( alias.Alias == null || alias.Alias.Length == 0 )
            {
                // 别名须为合法的Oracle标识符：不含连字符，不超过30个字符
                alias.Alias = "t" + Guid.NewGuid().ToString( "N" ).Substring( 0, 29 );
            }
            return alias.Alias;
        }

        protected static string GetAlias( DataTable dataTable )
        {
            // The cast throws InvalidCastException for a table that does not implement IAlias.
            return GetAlias( (IAlias)dataTable );
        }

        protected static string GetAlias( DataColumn dataColumn )
        {
            // A column takes its table's alias, so all columns of one table share the same prefix.
            return GetAlias( dataColumn.Table );
        }

        protected static string FormatSQL( string sql, params object[] tblCols )
        {
            int count = tblCols.GetLength( 0 );
            string[] objects = new string[count];
            for ( int i = 0; i < count; i++ )
            {
                if ( tblCols[i] is DataColumn )
                {
                    DataColumn dataColumn = tblCols[i] as DataColumn;
                    // Whichever argument comes first creates the alias, so a column placed before
                    // its table still matches the table's alias in the FROM clause.
                    objects[i] = string.Format( "{0}.{1}", GetAlias( dataColumn ), dataColumn.ColumnName );
                }
                else if ( tblCols[i] is DataTable )
                {
                    DataTable dataTable = tblCols[i] as DataTable;
                    // For table Namespace "S", TableName "T" and alias "tX", this gives "S.T tX";
                    // a column C of that table gives "tX.C".
                    objects[i] = string.Format( "{0}.{1} {2}", dataTable.Namespace, dataTable.TableName, GetAlias( dataTable ) );
                }
                else
                {
                    // Arguments that are neither columns nor tables are inserted with ToString.
                    objects[i] = tblCols[i].ToString();
                }
            }

            StringBuilder fsql = new StringBuilder( );
            fsql.AppendFormat( sql, objects );

            return fsql.ToString();
        }

        protected string GetStringValue( DbDataReader dbDataReader, int ordinal )
        {
            // Database nulls become an empty string, so callers cannot tell a null from an empty
            // value.
            if ( dbDataReader.IsDBNull( ordinal ) )
            {
                return "";
            }
            return dbDataReader.GetString( ordinal );
        }

        protected DateTime? GetDateTimeValue( DbDataReader dbDataReader, int ordinal )
        {
            if ( dbDataReader.IsDBNull( ordinal ) )
            {
                return null;
            }
            return dbDataReader.GetDateTime( ordinal );
        }
    }
}
