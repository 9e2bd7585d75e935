/*
 * Builds an ODBC connection string from data source, user and password, and opens an
 * OdbcConnection with it. Close can be called whether or not Open has run.
 */
using System;
using System.Data.Odbc;

namespace VelriFen.Resources
{
    public static class ConstVariableDefine
    {
        /// <summary>ODBC 数据源连接串的前缀</summary>
        public const string ODBCPrefix = "DSN=";
        public const string DBOSQLCE = "SQLCE";
    }

    /// <summary>
    /// 数据库连接串: 数据源、用户、密码(数据库种类与加密标记不影响ODBC连接串)
    /// </summary>
    public class MyDboConnectionStr
    {
        public string dataSource;
        public string user;
        public string pwd;

        public MyDboConnectionStr(string dataSource, string dbType, string user, string pwd, bool bEncrypt)
        {
            this.dataSource = dataSource;
            this.user = user;
            this.pwd = pwd;
        }

        public override string ToString()
        {
            // dataSource comes first, unchanged and with no ODBCPrefix added, so it must already
            // be a complete DSN= clause; for example "DSN=Plant" with user u gives
            // "DSN=Plant;UID=u;PWD=" followed by the password.
            return dataSource + ";UID=" + user + ";PWD=" + pwd;
        }
    }

    /// <summary>
    /// 经ODBC数据源的数据库连接
    /// </summary>
    public class MyDboConnection
    {
        protected OdbcConnection conn;

        public static MyDboConnection GetAnConnection(Type owner, bool bOdbc)
        {
            return new MyDboConnection();
        }

        public void Open(MyDboConnectionStr connStr)
        {
            conn = new OdbcConnection(connStr.ToString());
            // OdbcConnection.Open throws OdbcException when the source cannot be reached, and conn
            // is then left set but closed.
            conn.Open();
        }

        public void Close()
        {
            // The null check lets Close run before any Open.
            if (conn != null) conn.Close();
        }
    }
}
