/*
 * Static helpers around System.Data.SQLite for creating a database file, running table-creation
 * commands, and executing statements, scalars, queries and readers against a connection string the
 * caller passes in. Every method except ExecuteReader opens its own connection and disposes it
 * before returning, so calls share no open connection. DataSourceNews is built from the
 * DatabaseNews field, and SetConnectionString fills a private field from a format string.
 * ExecuteNonQueryBatch runs a list of statements inside one transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Windows;

namespace 资源搜索
{
	internal class Config
	{
		public static string DataSourceNews
		{
			get
			{
				// The value is rebuilt on each read, so a later change to DatabaseNews takes
				// effect at the next read.
				return string.Format(StringTable.Get(172), Config.DatabaseNews);
			}
		}

		public static void SetConnectionString(string datasource, string password, int version = 3)
		{
			// The arguments fill format slots 0, 1 and 2 in that order: data source, version,
			// password; version defaults to 3 when omitted.
			Config.connectionString = string.Format(StringTable.Get(206), datasource, version, password);
		}

		public static void CreateDB(string dbName)
		{
			// A null or empty name returns without creating anything.
			if (!string.IsNullOrEmpty(dbName))
			{
				try
				{
					SQLiteConnection.CreateFile(dbName);
				}
				catch (Exception)
				{
					throw;
				}
			}
		}

		public static void CreatTB(string ConStr, string CmdStr)
		{
			// The command runs only if the data source file already exists, so opening the
			// connection here cannot create a new file; a missing file returns silently.
			if (File.Exists(new SQLiteConnectionStringBuilder(ConStr).DataSource))
			{
				try
				{
					using (SQLiteConnection sqliteConnection = new SQLiteConnection(ConStr))
					{
						sqliteConnection.Open();
						SQLiteCommand sqliteCommand = new SQLiteCommand();
						sqliteCommand.Connection = sqliteConnection;
						sqliteCommand.CommandText = CmdStr;
						sqliteCommand.ExecuteNonQuery();
						sqliteCommand.Dispose();
						sqliteConnection.Close();
					}
				}
				catch (Exception ex)
				{
					// Errors go to a message box instead of being thrown, so callers cannot tell
					// success from failure.
					MessageBox.Show(ex.ToString());
				}
			}
		}

		public static int ExecuteNonQuery(string sql, string ConStr, params SQLiteParameter[] parameters)
		{
			using (SQLiteConnection sqliteConnection = new SQLiteConnection(ConStr))
			{
				using (SQLiteCommand sqliteCommand = new SQLiteCommand(sqliteConnection))
				{
					try
					{
						sqliteConnection.Open();
						sqliteCommand.CommandText = sql;
						// When called with no parameters the params array is empty and nothing is
						// added.
						if (parameters.Length != 0)
						{
							sqliteCommand.Parameters.AddRange(parameters);
						}
						// Returns the number of rows the statement affected.
						return sqliteCommand.ExecuteNonQuery();
					}
					catch (Exception)
					{
						throw;
					}
				}
			}
		}

		public static void ExecuteNonQueryBatch(List<KeyValuePair<string, SQLiteParameter[]>> list, string ConStr)
		{
			using (SQLiteConnection sqliteConnection = new SQLiteConnection(ConStr))
			{
				try
				{
					sqliteConnection.Open();
				}
				catch
				{
					throw;
				}
				using (SQLiteTransaction sqliteTransaction = sqliteConnection.BeginTransaction())
				{
					using (SQLiteCommand sqliteCommand = new SQLiteCommand(sqliteConnection))
					{
						try
						{
							// Each pair holds the SQL text as Key and its parameters, or null, as
							// Value.
							foreach (KeyValuePair<string, SQLiteParameter[]> keyValuePair in list)
							{
								sqliteCommand.CommandText = keyValuePair.Key;
								// Clearing stops the previous statement's parameters from being
								// bound to this one.
								sqliteCommand.Parameters.Clear();
								if (keyValuePair.Value != null)
								{
									sqliteCommand.Parameters.AddRange(keyValuePair.Value);
								}
								sqliteCommand.ExecuteNonQuery();
							}
							// The commit happens only after every statement succeeds; if the third
							// of five fails, the rollback also undoes the first two.
							sqliteTransaction.Commit();
						}
						catch (Exception)
						{
							sqliteTransaction.Rollback();
							throw;
						}
					}
				}
			}
		}

		public static object ExecuteScalar(string sql, string ConStr, params SQLiteParameter[] parameters)
		{
			using (SQLiteConnection sqliteConnection = new SQLiteConnection(ConStr))
			{
				using (SQLiteCommand sqliteCommand = new SQLiteCommand(sqliteConnection))
				{
					try
					{
						sqliteConnection.Open();
						sqliteCommand.CommandText = sql;
						if (parameters.Length != 0)
						{
							sqliteCommand.Parameters.AddRange(parameters);
						}
						// Returns the first column of the first row, or null when there are no
						// rows.
						return sqliteCommand.ExecuteScalar();
					}
					catch (Exception)
					{
						throw;
					}
				}
			}
		}

		public static DataTable ExecuteQuery(string sql, string ConStr, params SQLiteParameter[] parameters)
		{
			using (SQLiteConnection sqliteConnection = new SQLiteConnection(ConStr))
			{
				using (SQLiteCommand sqliteCommand = new SQLiteCommand(sql, sqliteConnection))
				{
					if (parameters.Length != 0)
					{
						sqliteCommand.Parameters.AddRange(parameters);
					}
					SQLiteDataAdapter sqliteDataAdapter = new SQLiteDataAdapter(sqliteCommand);
					DataTable dataTable = new DataTable();
					try
					{
						// Fill opens and closes the connection itself, so no explicit Open is
						// needed.
						sqliteDataAdapter.Fill(dataTable);
					}
					catch (Exception)
					{
						throw;
					}
					return dataTable;
				}
			}
		}

		public static SQLiteDataReader ExecuteReader(string sql, string ConStr, params SQLiteParameter[] parameters)
		{
			SQLiteConnection sqliteConnection = new SQLiteConnection(ConStr);
			SQLiteCommand sqliteCommand = new SQLiteCommand(sql, sqliteConnection);
			try
			{
				if (parameters.Length != 0)
				{
					sqliteCommand.Parameters.AddRange(parameters);
				}
				sqliteConnection.Open();
				// CloseConnection ties the connection to the reader: the caller must dispose the
				// reader, which then closes the connection.
				return sqliteCommand.ExecuteReader(CommandBehavior.CloseConnection);
			}
			catch (Exception)
			{
				throw;
			}
		}

		public static DataTable GetSchema(string ConStr)
		{
			using (SQLiteConnection sqliteConnection = new SQLiteConnection(ConStr))
			{
				try
				{
					sqliteConnection.Open();
					// The schema collection name comes from the string table.
					return sqliteConnection.GetSchema(StringTable.Get(290));
				}
				catch (Exception)
				{
					throw;
				}
			}
		}

		/// <summary>
		/// Starts empty; set it before reading DataSourceNews.
		/// </summary>
		public static string DatabaseNews = "";

		private static string connectionString = string.Empty;
	}
}
