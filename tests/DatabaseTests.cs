/*
 * Checks that TestConneciton tells cases apart on a scratch MySQL database: 2 with a non-empty
 * error while NS_WMIClasses is missing, 0 with an empty error once it exists, and 1 for a wrong
 * password.
 */
using iQNetScan.DAL;
using Xunit;

namespace solvoDor.Tests
{
	public class DatabaseTests
	{
		[Fact]
		public void TestConnecitonTellsWorkingWrongPasswordAndMissingSchemaApart()
		{
			using (TestDatabase db = new TestDatabase())
			{
				string error;
				Assert.Equal(2, iQDatabase.TestConneciton("MYSQL", TestDatabase.Host, db.Name, TestDatabase.User, TestDatabase.Password, out error));
				Assert.NotEqual("", error);

				// This one table is all the schema needs for the check to report success.
				db.Execute("CREATE TABLE " + db.Name + ".NS_WMIClasses (ID BIGINT NOT NULL PRIMARY KEY)");
				Assert.Equal(0, iQDatabase.TestConneciton("MYSQL", TestDatabase.Host, db.Name, TestDatabase.User, TestDatabase.Password, out error));
				Assert.Equal("", error);

				Assert.Equal(1, iQDatabase.TestConneciton("MYSQL", TestDatabase.Host, db.Name, TestDatabase.User, "wrong", out error));
			}
		}
	}
}
