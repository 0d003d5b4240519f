/*
 * Installs a SQL Server stored procedure that splits a CSV text column into lines and inserts each
 * line into a destination table, then uses it to load two CSV files into NS_Software and
 * NS_RiskMembers. The CSV files are unpacked from "Demo Data.res" beside the executing assembly,
 * read whole, staged as one row in BulkData, parsed by the procedure and then cleared. The
 * procedure must exist before any load. BulkData is emptied before and between loads because the
 * procedure's SELECTs assign variables from the source table with no filter, so they expect a
 * single row.
 */
using System;

namespace solvoDor.Service.iQNetScan
{
	internal partial class BulkData
	{
		internal void SqlSoftware()
		{
            try
            {
                string sqlCmd = "";
                // Choosing ALTER when the procedure already exists lets this run again without
                // failing on a duplicate CREATE.
                if (iQNetScanServicePlugin.iDB.DoesProcedureExist("spParse_TextCSV_to_Row", solvoDor.Config.dbParam2))
                    sqlCmd = "ALTER ";
                else
                    sqlCmd = "CREATE ";
                sqlCmd += "PROCEDURE [spParse_TextCSV_to_Row]\n";
                sqlCmd += "	  @SourceTable VARCHAR(255),\n";
                sqlCmd += "	  @SourceColumn VARCHAR(255),\n";
                sqlCmd += "	  @DestTable VARCHAR(255),\n";
                sqlCmd += "	  @DestColumns VARCHAR(4000)\n";
                sqlCmd += "AS\n";
                sqlCmd += "BEGIN\n";
                sqlCmd += "	  SET NOCOUNT ON;\n";
                sqlCmd += "	  DECLARE @sql NVARCHAR(4000),\n";
                sqlCmd += "	  		  @index0 BIGINT,\n";
                sqlCmd += "		  	  @index1 BIGINT,\n";
                sqlCmd += "			  @index3 BIGINT,\n";
                sqlCmd += "			  @index4 BIGINT,\n";
                sqlCmd += "	  		  @length BIGINT,\n";
                sqlCmd += "			  @newline NCHAR(2),\n";
                sqlCmd += "			  @sourceRow NVARCHAR(4000),\n";
                sqlCmd += "			  @chunk NVARCHAR(4000),\n";
                sqlCmd += "			  @chunkLen BIGINT,\n";
                sqlCmd += "			  @maxChunkLen BIGINT,\n";
                sqlCmd += "			  @row NVARCHAR(4000),\n";
                sqlCmd += "			  @rowLen BIGINT\n";
                // Lines are split only on the two-character CR LF pair, so a file whose lines end
                // in LF alone is not split.
                sqlCmd += "	  SET @newline = CHAR(13) + CHAR(10);\n";
                sqlCmd += "	  SET @maxChunkLen = 4000;\n";
                sqlCmd += "	  BEGIN TRAN\n";
                sqlCmd += "	  BEGIN\n";
                sqlCmd += "		-- get a chunk of data to work with\n";
                // DATALENGTH gives the stored length in bytes, and that total drives how many
                // chunks are read.
                sqlCmd += "		SET @sql = N'SELECT @length = DATALENGTH([' + @SourceColumn + ']) FROM [' + @SourceTable + ']';\n";
                sqlCmd += "		EXEC sp_ExecuteSql @sql, N'@length INT OUT', @length OUT;\n";
                // The chunk is capped at 4000 to fit the NVARCHAR(4000) variables; for example, a
                // length of 10000 gives a first chunk of 4000.
                sqlCmd += "		IF @length < @maxChunkLen\n";
                sqlCmd += "			SET @chunkLen = @length;\n";
                sqlCmd += "		ELSE\n";
                sqlCmd += "			SET @chunkLen = @maxChunkLen;\n";
                sqlCmd += "		SET @sql = N'SELECT @chunk = SUBSTRING( [' + @SourceColumn + '], 0, @chunkLen ) FROM [' + @SourceTable + ']';\n";
                sqlCmd += "		EXEC sp_ExecuteSql @sql, N'@chunk NVARCHAR(4000) OUT, @chunkLen INT', @chunk OUT, @chunkLen;\n";
                sqlCmd += "		SET @index0 = 0;\n";
                // Searching the reversed chunk finds the last CR LF, so the chunk is cut to end on
                // a whole line and a partial line is left for the next read; for example, with
                // chunkLen 4000 and the reversed match at 30, index1 becomes 3970.
                sqlCmd += "		SET @index1 = CHARINDEX( REVERSE( @newline ), REVERSE( @chunk ), 0 );\n";
                sqlCmd += "		SET @index1 = @chunkLen - @index1;\n";
                sqlCmd += "		SET @chunk = SUBSTRING(@chunk, 0, @index1 ) + @newline;\n";
                sqlCmd += "		WHILE @chunkLen > 0\n";
                sqlCmd += "		BEGIN\n";
                sqlCmd += "			SET @index3 = 0;\n";
                // index3 marks the start of the current line and index4 the next CR LF; the loop
                // continues while a newline is found after the start.
                sqlCmd += "			SET @index4 = CHARINDEX( @newline, @chunk, 0 );\n";
                sqlCmd += "			WHILE @index4 <> -1 AND @index4 > @index3\n";
                sqlCmd += "			BEGIN\n";
                sqlCmd += "		  		-- select a row of csv data\n";
                sqlCmd += "		  		SET @rowLen = @index4 - @index3;\n";
                sqlCmd += "		  		SET @row = SUBSTRING( @chunk, @index3, @rowLen );\n";
                sqlCmd += "		  		-- need to clean up our row of data\n";
                sqlCmd += "		  		SET @row = REPLACE( @row, '''', '''''' );\n";
                sqlCmd += "		  		SET @row = REPLACE( @row, '\"', '''' );\n";
                sqlCmd += "		  		-- insert the row into the destination table\n";
                // Blank lines are skipped because they would give an empty VALUES list.
                sqlCmd += "		  		IF @row <> @newline AND @row <> CHAR(13) and @row <> ''\n";
                sqlCmd += "		  		BEGIN\n";
                // The line text is placed in the INSERT as written, so each CSV line must list its
                // values in the same order as DestColumns.
                sqlCmd += "					SET @sql = N'INSERT INTO [' + @DestTable + '] ( ' + @DestColumns + ' ) VALUES( ' + @row + ' )';\n";
                sqlCmd += "					EXEC sp_ExecuteSql @sql;\n";
                sqlCmd += "		  		END\n";
                sqlCmd += "		  		-- get the next index position\n";
                // Both the start and the next search move past the newline just used, and the
                // search runs only in what is left of the chunk.
                sqlCmd += "		  		SET @index3 = @index4 + LEN(@newline) - 1;\n";
                sqlCmd += "		  		SET @index4 = CHARINDEX( @newline, SUBSTRING( @chunk, @index3, @chunkLen - ( @rowLen + LEN(@newline) ) ), 0 ) + @index3;\n";
                sqlCmd += "			END\n";
                sqlCmd += "			-- get another chunk of data to work with\n";
                sqlCmd += "			IF @length < @maxChunkLen\n";
                sqlCmd += "				SET @chunkLen = @length;\n";
                sqlCmd += "			ELSE\n";
                sqlCmd += "				SET @chunkLen = @maxChunkLen;\n";
                // The remaining length shrinks by the chunk size, and index0 moves forward by the
                // trimmed length, so the next read starts where the last whole line ended.
                sqlCmd += "			SET @length = @length - @chunkLen;\n";
                sqlCmd += "			SET @index0 = @index0 + @index1;\n";
                sqlCmd += "			SET @sql = N'SELECT @chunk = SUBSTRING( [' + @SourceColumn + '], @index0, @chunkLen ) FROM [' + @SourceTable + ']';\n";
                sqlCmd += "			EXEC sp_ExecuteSql @sql, N'@chunk NVARCHAR(4000) OUT, @index0 INT, @newline NCHAR(2), @chunkLen INT', @chunk OUT, @index0, @newline, @chunkLen;\n";
                sqlCmd += "			SET @index1 = CHARINDEX( REVERSE( @newline ), REVERSE( @chunk ), 0 );\n";
                sqlCmd += "			SET @index1 = @chunkLen - @index1;\n";
                sqlCmd += "			SET @chunk = SUBSTRING(@chunk, 0, @index1 );\n";
                // CR LF is added when the chunk lacks it so that the inner loop also finds the
                // chunk's last line.
                sqlCmd += "			IF SUBSTRING( @chunk, LEN(@chunk) - LEN(@newline), LEN(@newline) ) <> @newline\n";
                sqlCmd += "			  SET @chunk = @chunk + @newline;\n";
                sqlCmd += "		END\n";
                // All inserts from every chunk are committed together as one transaction.
                sqlCmd += "		COMMIT;\n";
                sqlCmd += "	  END\n";
                sqlCmd += "END\n";

                // The procedure text is sent as its own batch, because CREATE or ALTER PROCEDURE
                // must be the only statement in its batch.
                iQNetScanServicePlugin.iDB.ExecuteNonQuery(sqlCmd);
                // extract files from resource
                string assemblyPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                // The resource file is read from the assembly's folder, not from the working
                // directory.
                System.Resources.ResourceReader rr = new System.Resources.ResourceReader(System.IO.Path.Combine(assemblyPath, "Demo Data.res"));
                byte[] buf = null;
                System.IO.Stream out_stream;
                string key;
                System.Collections.IDictionaryEnumerator de = rr.GetEnumerator();
                while (de.MoveNext())
                {
                    key = Convert.ToString(de.Key);
                    // Only entries whose names end in .csv, in any letter case, are written out as
                    // files next to the assembly.
                    if (key.ToLower().EndsWith(".csv"))
                    {
                        buf = (byte[])de.Value;

                        if (System.IO.File.Exists(System.IO.Path.Combine(assemblyPath, key)))
                        {
                            // the file exists, so assume we must delete and overwrite
                            System.IO.File.Delete(System.IO.Path.Combine(assemblyPath, key));
                        }

                        // Each unpacked name is traced only when the plugin's logging switch
                        // allows info-level output.
                        System.Diagnostics.Trace.WriteLineIf(iQNetScanServicePlugin.m_switchLogging.TraceInfo,
		                        "Unpacking file: "
		                        + key);
		                out_stream = System.IO.File.Create(System.IO.Path.Combine(assemblyPath, key));
                        out_stream.Write(buf, 0, buf.Length);
                        out_stream.Close();

                    }
                }
                rr.Close();

                //Create My BulkData schema
                sqlCmd = "";
                // BulkData is a one-column text staging table; it is created if it is missing,
                // otherwise emptied so that old rows cannot be picked up by the procedure.
                if (!iQNetScanServicePlugin.iDB.DoesTableExist("BulkData"))
                {
                    sqlCmd += "CREATE TABLE BulkData(\n";
                    sqlCmd += "	[Data] [text]\n";
                    sqlCmd += ")";
                    iQNetScanServicePlugin.iDB.ExecuteNonQuery(sqlCmd);
                }
                else
                {
                    iQNetScanServicePlugin.iDB.ExecuteNonQuery("DELETE FROM BulkData");
                }

                sqlCmd = "";

                //Load new Software from text file
                System.IO.StreamReader sr = new System.IO.StreamReader(System.IO.Path.Combine(assemblyPath, "Software.SqlServer.csv"));
                sqlCmd = sr.ReadToEnd();
                sr.Close();
                // The unpacked file is deleted once read, so it stays on disk only between
                // unpacking and loading.
                System.IO.File.Delete(System.IO.Path.Combine(assemblyPath, "Software.SqlServer.csv"));
                global::iQNetScan.DAL.iQDatabase.Parameter[] objParam = new global::iQNetScan.DAL.iQDatabase.Parameter[1];
                // The whole CSV text is passed as one AnsiString parameter, sized to its character
                // count, and is not written into the SQL text.
                objParam[0] = new global::iQNetScan.DAL.iQDatabase.Parameter("Data", System.Data.DbType.AnsiString, sqlCmd.Length, System.Data.ParameterDirection.Input, sqlCmd);
                iQNetScanServicePlugin.iDB.ExecuteNonQuery("INSERT INTO BulkData VALUES(@Data)", objParam);
                // Each line of this file must give three values, in the order ID, Name,
                // SoftwareCategoryID.
                iQNetScanServicePlugin.iDB.ExecuteNonQuery("exec spParse_TextCSV_to_Row 'BulkData', 'Data', 'NS_Software', 'ID,Name,SoftwareCategoryID'");
                // BulkData is emptied so that the risk load that follows sees only its own row.
                iQNetScanServicePlugin.iDB.ExecuteNonQuery("delete from BulkData");

                sqlCmd = "";

                //Load Risks
                sr = new System.IO.StreamReader(System.IO.Path.Combine(assemblyPath, "Risks.SqlServer.csv"));
                sqlCmd = sr.ReadToEnd();
                sr.Close();
                System.IO.File.Delete(System.IO.Path.Combine(assemblyPath, "Risks.SqlServer.csv"));
                objParam = new global::iQNetScan.DAL.iQDatabase.Parameter[1];
                objParam[0] = new global::iQNetScan.DAL.iQDatabase.Parameter("Data", System.Data.DbType.AnsiString, sqlCmd.Length, System.Data.ParameterDirection.Input, sqlCmd);
                iQNetScanServicePlugin.iDB.ExecuteNonQuery("INSERT INTO BulkData VALUES(@Data)", objParam);
                // Each line of the risks file must give two values, in the order SoftwareID,
                // RiskType.
                iQNetScanServicePlugin.iDB.ExecuteNonQuery("exec spParse_TextCSV_to_Row 'BulkData', 'Data', 'NS_RiskMembers', 'SoftwareID,RiskType'");
                iQNetScanServicePlugin.iDB.ExecuteNonQuery("delete from BulkData");
            }
            catch (Exception ex)
            {
                // A failure is only traced and is not rethrown, so the loads can stop partway, for
                // example with software loaded but no risks.
                System.Diagnostics.Trace.WriteLine("Unable to extract software demo data, " + ex);
            }

        }
	}
}
