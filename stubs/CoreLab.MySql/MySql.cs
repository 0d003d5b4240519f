// Stand-in for the CoreLab MySQL client (CoreLab.MySql), which is not served by any registry.
// It keeps the CoreLab names the data layer calls and hands the work on to MySqlConnector.
// Connections allow user variables, which the project's stored procedures use.
using System.Data;
using System.Data.Common;

namespace CoreLab.MySql
{
	public class MySqlConnectionStringBuilder
	{
		private MySqlConnector.MySqlConnectionStringBuilder m_builder = new MySqlConnector.MySqlConnectionStringBuilder();

		public string Host { get { return m_builder.Server; } set { m_builder.Server = value; } }
		public string Database { get { return m_builder.Database; } set { m_builder.Database = value; } }
		public string UserId { get { return m_builder.UserID; } set { m_builder.UserID = value; } }
		public string Password { get { return m_builder.Password; } set { m_builder.Password = value; } }
		public int ConnectionTimeout { get { return (int)m_builder.ConnectionTimeout; } set { m_builder.ConnectionTimeout = (uint)value; } }
		public bool Pooling { get { return m_builder.Pooling; } set { m_builder.Pooling = value; } }
		public string ConnectionString { get { return m_builder.ConnectionString; } }
	}

	public class MySqlConnection : DbConnection
	{
		private MySqlConnector.MySqlConnection m_connection = new MySqlConnector.MySqlConnection();

		public MySqlConnection() {}

		public MySqlConnection(string ConnectionString)
		{
			this.ConnectionString = ConnectionString;
		}

		public override string ConnectionString
		{
			get { return m_connection.ConnectionString; }
			set
			{
				MySqlConnector.MySqlConnectionStringBuilder builder = new MySqlConnector.MySqlConnectionStringBuilder(value ?? "");
				builder.AllowUserVariables = true;
				m_connection.ConnectionString = builder.ConnectionString;
			}
		}

		public override string Database { get { return m_connection.Database; } }
		public override string DataSource { get { return m_connection.DataSource; } }
		public override string ServerVersion { get { return m_connection.ServerVersion; } }
		public override ConnectionState State { get { return m_connection.State; } }
		public override void ChangeDatabase(string databaseName) { m_connection.ChangeDatabase(databaseName); }
		public override void Open() { m_connection.Open(); }
		public override void Close() { m_connection.Close(); }
		protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) { return m_connection.BeginTransaction(isolationLevel); }
		protected override DbCommand CreateDbCommand() { return m_connection.CreateCommand(); }

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				m_connection.Dispose();
			base.Dispose(disposing);
		}
	}

	/// <summary>
	/// Fills from the MySqlConnector command that the connection's CreateCommand gives.
	/// </summary>
	public class MySqlDataAdapter : DbDataAdapter
	{
	}
}
