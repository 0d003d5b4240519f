using System;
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

		public void Execute(string Sql)
		{
			MySqlConnectionStringBuilder builder = new MySqlConnectionStringBuilder();
			builder.Host = Host;
			builder.UserId = User;
			builder.Password = Password;
			using (MySqlConnection connection = new MySqlConnection(builder.ConnectionString))
			{
				connection.Open();
				System.Data.IDbCommand command = connection.CreateCommand();
				command.CommandText = Sql;
				command.ExecuteNonQuery();
			}
		}

		public void Dispose()
		{
			Execute("DROP DATABASE IF EXISTS " + Name);
		}
	}
}
