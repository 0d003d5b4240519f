using System;
using System.Data;
using CoreLab.MySql;

namespace solvoDor.Tests
{
	/// <summary>
	/// A MariaDB database of the test's own on this machine, made on creation and dropped on
	/// Dispose. The user is the one the README's setup creates.
	/// </summary>
	public class TestDatabase : IDisposable
	{
		public const string Host = "localhost";
		public const string User = "iqnetscan";
		public const string Password = "iqnetscan";
		public readonly string Name = "iqtest_" + Guid.NewGuid().ToString("N").Substring(0, 12);

		public TestDatabase()
		{
			Execute("CREATE DATABASE " + Name);
		}

		MySqlConnection Open(string Database)
		{
			MySqlConnectionStringBuilder builder = new MySqlConnectionStringBuilder();
			builder.Host = Host;
			builder.Database = Database;
			builder.UserId = User;
			builder.Password = Password;
			MySqlConnection connection = new MySqlConnection(builder.ConnectionString);
			connection.Open();
			return connection;
		}

		public void Execute(string Sql)
		{
			using (MySqlConnection connection = Open(""))
			{
				System.Data.IDbCommand command = connection.CreateCommand();
				command.CommandText = Sql;
				command.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Runs a query in the test's database.
		/// </summary>
		public DataTable Query(string Sql)
		{
			using (MySqlConnection connection = Open(Name))
			{
				MySqlDataAdapter adapter = new MySqlDataAdapter();
				adapter.SelectCommand = connection.CreateCommand();
				adapter.SelectCommand.CommandText = Sql;
				DataTable table = new DataTable();
				adapter.Fill(table);
				return table;
			}
		}

		public object Value(string Sql)
		{
			DataTable table = Query(Sql);
			return table.Rows.Count == 0 ? null : table.Rows[0][0];
		}

		public void Dispose()
		{
			Execute("DROP DATABASE IF EXISTS " + Name);
		}
	}
}
