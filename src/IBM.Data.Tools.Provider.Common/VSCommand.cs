using System;
using System.Data;
using System.Data.Common;

namespace IBM.Data.Tools.Provider.Common
{
	/// <summary>
	/// A command on an open connection. Failures of the database reach the caller as
	/// VSCommandException, with the database's error as the inner exception.
	/// </summary>
	public class VSCommand
	{
		private readonly DbCommand cmd;

		internal VSCommand(DbCommand cmd)
		{
			this.cmd = cmd;
		}

		public DbCommand DbCommandInst
		{
			get { return cmd; }
		}

		/// <summary>
		/// Binds the value to the command's parameter @name.
		/// </summary>
		public void AddParameter(string name, object value)
		{
			DbParameter parameter = cmd.CreateParameter();
			parameter.ParameterName = name;
			parameter.Value = value;
			cmd.Parameters.Add(parameter);
		}

		public DataTable GetDataTable()
		{
			return GetDataTable(VSTransactionOption.None);
		}

		/// <summary>
		/// With BeginTransaction the query runs in a transaction of its own, committed when the rows
		/// are read and rolled back on failure.
		/// </summary>
		public DataTable GetDataTable(VSTransactionOption option)
		{
			DbTransaction transaction = null;
			try
			{
				VSConnection.EnsureOpen(cmd.Connection);
				if (option == VSTransactionOption.BeginTransaction)
					transaction = cmd.Connection.BeginTransaction();
				cmd.Transaction = transaction;
				DataTable table = new DataTable();
				using (DbDataReader reader = cmd.ExecuteReader())
					table.Load(reader);
				if (transaction != null)
					transaction.Commit();
				return table;
			}
			catch (Exception e)
			{
				if (transaction != null && transaction.Connection != null)
					transaction.Rollback();
				throw new VSCommandException(e.Message, e);
			}
			finally
			{
				cmd.Transaction = null;
			}
		}

		public VSDataReader ExecuteReader()
		{
			try
			{
				VSConnection.EnsureOpen(cmd.Connection);
				return new VSDataReader(cmd.ExecuteReader());
			}
			catch (Exception e)
			{
				throw new VSCommandException(e.Message, e);
			}
		}
	}
}
