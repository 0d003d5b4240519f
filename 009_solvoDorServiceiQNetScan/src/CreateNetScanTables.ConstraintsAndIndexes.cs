/*
 * Builds and runs DDL statements for indexes and foreign keys, adjusting the syntax for the
 * database in use through the isMySQL, isOracle and isSQLServer flags. FormatForeignKey only
 * returns text. CreateIndex, the two drop methods and DropConstraintAndCreateNewForeignKey send
 * their statements through ExecuteNonQuery and write any exception to Trace instead of rethrowing,
 * so callers never see a failed statement.
 */
using System;
using System.Collections.Generic;
using System.Text;
using iQNetScan.DAL;

namespace solvoDor.Service.iQNetScan
{
	partial class CreateNetScanTables : iQDatabase
	{
        #region Constraint, Index and Key Functions
        /// <summary>
        /// Builds the statement word by word; for example a unique index named IX_A on table T with
        /// columns a and b gives "CREATE UNIQUE INDEX IX_A ON T(a,b)". Names are appended as given,
        /// with no quoting.
        /// </summary>
        void CreateIndex(string Table, indexDetails index)
        {
            try
            {
                System.Text.StringBuilder strSQL = new System.Text.StringBuilder("CREATE");
                if (index.Unique)
                {
                    strSQL.Append(" UNIQUE INDEX ");
                }
                else
                {
                    strSQL.Append(" INDEX ");
                }

                strSQL.Append(index.Name);
                strSQL.Append(" ON ");
                strSQL.Append(Table);
                strSQL.Append("(");
                for (int i = 0; i < index.Columns.Length; i++)
                {
                    // Every column is followed by a comma, so the last one is left dangling and is
                    // cut off after the loop.
                    strSQL.Append(index.Columns[i] + ",");
                }
                //Remove the extra comma
                strSQL.Remove(strSQL.Length - 1, 1);
                //close the open bracket
                strSQL.Append(")");

                ExecuteNonQuery(strSQL.ToString());

            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex);
            }
        }
        
        /// <summary>
        /// Returns an ALTER TABLE ... ADD CONSTRAINT statement without running it, so the caller
        /// decides when to execute it. Options other than None and SetNull are written as the enum
        /// member's name through ToString, so those names must match SQL keywords.
        /// </summary>
        string FormatForeignKey(string Table, foreignKeyDetails fKey)
        {
            System.Text.StringBuilder strSQL = new StringBuilder();

            strSQL.Append("ALTER TABLE " + Table + " ADD CONSTRAINT " +
                fKey.Name + " FOREIGN KEY(" + fKey.Column + ")");
            strSQL.Append(" REFERENCES " + fKey.ExternalTable + "(" + fKey.ExternalColumn + ")");

            if (fKey.OnDelete != fkOptions.None)
            {
                // On SQL Server a SetNull request is written as NO ACTION; every other database
                // gets SET NULL.
                if (fKey.OnDelete == fkOptions.SetNull)
                {
                    if (isSQLServer == false)
                        strSQL.Append(" ON DELETE SET NULL");
                    else
                        strSQL.Append(" ON DELETE NO ACTION");
                }
                else
                {
                    strSQL.Append(" ON DELETE " + fKey.OnDelete.ToString());
                }
            }
            // Oracle never gets an ON UPDATE clause, whatever OnUpdate holds; elsewhere SetNull is
            // treated as it is for ON DELETE above.
            if (isOracle == false && fKey.OnUpdate != fkOptions.None)
            {
                if (fKey.OnUpdate == fkOptions.SetNull)
                {
                    if (isSQLServer == false)
                        strSQL.Append(" ON UPDATE SET NULL");
                    else
                        strSQL.Append(" ON UPDATE NO ACTION");
                }
                else
                {
                    strSQL.Append(" ON UPDATE " + fKey.OnUpdate.ToString());
                }
            }

            return strSQL.ToString();
        }

		internal void DropConstraint(string Table, string ForeignKey)
		{
			try
			{
				// MySQL drops a foreign key with DROP FOREIGN KEY, while the other databases use
				// DROP CONSTRAINT.
				if (isMySQL == true)
					ExecuteNonQuery("ALTER TABLE " + Table + " DROP FOREIGN KEY " + ForeignKey);
				else
					ExecuteNonQuery("ALTER TABLE " + Table + " DROP CONSTRAINT " + ForeignKey);
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.WriteLine(ex);
			}
		}

		internal void DropIndex(string Table, string Index)
		{
			try
			{
				// Oracle index names are dropped without a table, while the other databases need
				// an ON clause naming the table.
				if (isOracle)
					ExecuteNonQuery("DROP INDEX " + Index);
				else
					ExecuteNonQuery("DROP INDEX " + Index + " ON " + Table);

			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.WriteLine(ex);
			}
		}
        /// <summary>
        /// The drop and the re-create share one try block, so if the drop throws, the new key is
        /// never added and the exception is only traced.
        /// </summary>
        void DropConstraintAndCreateNewForeignKey(string Table, string ForeignKey, foreignKeyDetails fKey)
        {
            try
            {
				if (isMySQL == true)
					ExecuteNonQuery("ALTER TABLE " + Table + " DROP FOREIGN KEY " + ForeignKey);
				else
					ExecuteNonQuery("ALTER TABLE " + Table + " DROP CONSTRAINT " + ForeignKey);

                ExecuteNonQuery(FormatForeignKey(Table, fKey));
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex);
            }
        }
        #endregion
    }
}
