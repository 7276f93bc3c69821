/*
 * Static helpers that run SQL against SQLite through System.Data.SQLite. Apart from ExecuteReader,
 * each method opens its own connection from the connection string it is given, runs its command
 * and disposes the connection before returning. GetDataTable and ExecuteScript instead use the
 * shared ConnectionString, so that field must be set before either is called. Parameters are
 * optional: with no arguments the params array is empty and nothing is added, and an explicit null
 * array is skipped.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;

namespace DataAccess
{
	internal class DatabaseHelper
	{
		/// <summary>
		/// Process-wide connection string, empty until a caller assigns it; GetConnectionString
		/// returns it and the parameterless helpers read it.
		/// </summary>
		public static string ConnectionString;

		/// <summary>
		/// Holds the message of the most recent ExecuteScript failure; the exception is still
		/// rethrown, so this is only a record.
		/// </summary>
		private static string lastError;

		public static string GetConnectionString()
		{
			return ConnectionString;
		}

		static DatabaseHelper()
		{
			ConnectionString = "";
			lastError = string.Empty;
		}

		/// <summary>
		/// Retries only SQLiteException, immediately and with no delay, for at most tries attempts
		/// in all. With tries 3, three failures in a row rethrow the third exception; a tries value
		/// of 1 or less rethrows after the first failure. Any other exception type escapes at once.
		/// </summary>
		public static void ExecuteWithRetry(string sql, string db, int tries = 3)
		{
			int counter = 0;
			while (true)
			{
				try
				{
					ExecuteCommand(sql, db);
					return;
				}
				catch (SQLiteException)
				{
					counter++;
					if (counter >= tries)
					{
						throw;
					}
				}
			}
		}

		public static void ExecuteScript(string sql)
		{
			try
			{
				ExecuteCommand(sql, ConnectionString);
			}
			catch (Exception exception)
			{
				lastError = exception.Message;
				throw;
			}
		}

		/// <summary>
		/// Opens a fresh connection per call and discards any row count; ExecuteNonQuery is the
		/// variant that returns the affected count.
		/// </summary>
		public static void ExecuteCommand(string sql, string db)
		{
			using (SQLiteConnection conn = new SQLiteConnection(db))
			using (SQLiteCommand command = new SQLiteCommand(sql, conn))
			{
				conn.Open();
				command.ExecuteNonQuery();
			}
		}

		public static int ExecuteNonQuery(string sql, string db, params SQLiteParameter[] parameters)
		{
			using (SQLiteConnection conn = new SQLiteConnection(db))
			using (SQLiteCommand command = new SQLiteCommand(sql, conn))
			{
				if (parameters != null)
				{
					command.Parameters.AddRange(parameters);
				}
				conn.Open();
				return command.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Runs every statement on one connection inside one transaction, in list order. The first
		/// failing statement triggers a rollback and a rethrow, so either all statements apply or
		/// none do; an empty list just commits an empty transaction.
		/// </summary>
		public static void ExecuteTransaction(List<KeyValuePair<string, SQLiteParameter[]>> statements, string db)
		{
			using (SQLiteConnection conn = new SQLiteConnection(db))
			{
				conn.Open();
				using (SQLiteTransaction transaction = conn.BeginTransaction())
				{
					try
					{
						foreach (KeyValuePair<string, SQLiteParameter[]> item in statements)
						{
							using (SQLiteCommand command = new SQLiteCommand(item.Key, conn, transaction))
							{
								if (item.Value != null)
								{
									command.Parameters.AddRange(item.Value);
								}
								command.ExecuteNonQuery();
							}
						}
						transaction.Commit();
					}
					catch
					{
						transaction.Rollback();
						throw;
					}
				}
			}
		}

		public static object ExecuteScalar(string sql, string db, params SQLiteParameter[] parameters)
		{
			using (SQLiteConnection conn = new SQLiteConnection(db))
			using (SQLiteCommand command = new SQLiteCommand(sql, conn))
			{
				if (parameters != null)
				{
					command.Parameters.AddRange(parameters);
				}
				conn.Open();
				return command.ExecuteScalar();
			}
		}

		public static DataTable ExecuteDataTable(string sql, string db, params SQLiteParameter[] parameters)
		{
			DataTable dataTable = new DataTable();
			using (SQLiteConnection conn = new SQLiteConnection(db))
			using (SQLiteCommand command = new SQLiteCommand(sql, conn))
			{
				if (parameters != null)
				{
					command.Parameters.AddRange(parameters);
				}
				using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(command))
				{
					// Fill opens and closes the still-closed connection by itself, which is why no
					// Open call appears here.
					adapter.Fill(dataTable);
				}
			}
			return dataTable;
		}

		/// <summary>
		/// The connection is not disposed here; CommandBehavior.CloseConnection closes it when the
		/// returned reader is closed, so the caller must dispose the reader.
		/// </summary>
		public static SQLiteDataReader ExecuteReader(string sql, string db, params SQLiteParameter[] parameters)
		{
			SQLiteConnection conn = new SQLiteConnection(db);
			SQLiteCommand command = new SQLiteCommand(sql, conn);
			if (parameters != null)
			{
				command.Parameters.AddRange(parameters);
			}
			conn.Open();
			return command.ExecuteReader(CommandBehavior.CloseConnection);
		}

		public static DataTable GetDataTable(string sql)
		{
			return ExecuteDataTable(sql, ConnectionString);
		}
	}
}
