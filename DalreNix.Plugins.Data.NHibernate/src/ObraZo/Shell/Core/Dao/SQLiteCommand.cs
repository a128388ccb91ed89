using System.Data;

namespace DalreNix.Plugins.Data.NHibernate.ObraZo.Shell.Core.Dao
{
    /// <summary>
    /// Wraps <see cref="IDbCommand"/> for augmented ADO.net
    /// datatype conversion capabilities
    /// </summary>
    public class SQLiteCommand : IDbCommand
    {
        /// <summary>
        /// Every member forwards to this inner command; the wrapper adds nothing beyond the reader
        /// conversion.
        /// </summary>
        private readonly IDbCommand command;

        /// <summary>
        /// The wrapper takes ownership, so disposing it also disposes the wrapped command.
        /// </summary>
        public SQLiteCommand(IDbCommand command)
        {
            this.command = command;
        }

        #region IDbCommand Members

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        public void Dispose()
        {
            command.Dispose();
        }

        /// <summary>
        /// Prepares <see cref="IDbCommand"/> for execution
        /// </summary>
        public void Prepare()
        {
            command.Prepare();
        }

        /// <summary>
        /// Attempts to cancel a execution of a <see cref="IDbCommand"/> object
        /// </summary>
        public void Cancel()
        {
            command.Cancel();
        }

        /// <summary>
        /// Creates a new instance of an <see cref="IDbDataParameter"/> object	
        /// </summary>
        /// <returns></returns>
        public IDbDataParameter CreateParameter()
        {
            return command.CreateParameter();
        }

        /// <summary>
        /// Executes Non-Query SQL Statement
        /// </summary>
        /// <returns></returns>
        public int ExecuteNonQuery()
        {
            return command.ExecuteNonQuery();
        }

        /// <summary>
        /// Executes a SQL Statement and returns <see cref="IDataReader"/> object
        /// </summary>
        /// <returns></returns>
        public IDataReader ExecuteReader()
        {
            // Only this overload wraps the result in SQLiteReader, so data read through it gets
            // the extra type conversions. Readers from the overload that takes a CommandBehavior
            // come back unwrapped.
            return new SQLiteReader(command.ExecuteReader());
        }

        /// <summary>
        /// Executes a SQL Statement and returns <see cref="IDataReader"/> object
        /// </summary>
        /// <param name="behavior"></param>
        /// <returns></returns>
        public IDataReader ExecuteReader(CommandBehavior behavior)
        {
            return command.ExecuteReader(behavior);
        }

        /// <summary>
        /// Executes a SQL Statement and returns value of the first column of the
        /// first row.
        /// </summary>
        /// <returns></returns>
        public object ExecuteScalar()
        {
            return command.ExecuteScalar();
        }

        /// <summary>
        /// Gets the instance of <see cref="IDbConnection"/>.
        /// </summary>
        /// <value>The instance of <see cref="IDbConnection"/>.</value>
        public IDbConnection Connection
        {
            get { return command.Connection; }
            set { command.Connection = value; }
        }

        /// <summary>
        /// Gets the <see cref="IDbTransaction"/>.
        /// </summary>
        /// <value>
        /// The <see cref="IDbTransaction"/>.
        /// </value>
        public IDbTransaction Transaction
        {
            get { return command.Transaction; }
            set { command.Transaction = value; }
        }

        /// <summary>
        /// Gets the SQL Text to Execute.
        /// </summary>
        /// <value>
        /// SQL Text to Execute.
        /// </value>
        public string CommandText
        {
            get { return command.CommandText; }
            set { command.CommandText = value; }
        }

        /// <summary>
        /// Gets the wait time before terminating an attempt 
        /// to execute a <see cref="IDbCommand"/> and generating an exception
        /// </summary>
        /// <value></value>
        public int CommandTimeout
        {
            get { return command.CommandTimeout; }
            set { command.CommandTimeout = value; }
        }

        /// <summary>
        /// Gets a value indicating how the <see cref="CommandText" /> property 
        /// is to be interpreted
        /// </summary>
        /// <value></value>
        public CommandType CommandType
        {
            get { return command.CommandType; }
            set { command.CommandType = value; }
        }

        /// <summary>
        /// Gets the <see cref="IDataParameterCollection"/>.
        /// </summary>
        /// <value>The <see cref="IDataParameterCollection"/></value>
        public IDataParameterCollection Parameters
        {
            // Parameters go straight to the inner command's collection, so parameters added
            // through the wrapper are the ones that get executed.
            get { return command.Parameters; }
        }

        /// <summary>
        /// Gets the <see cref="UpdateRowSource"/>.
        /// </summary>
        /// <value>
        /// The <see cref="UpdateRowSource"/>.
        /// </value>
        public UpdateRowSource UpdatedRowSource
        {
            get { return command.UpdatedRowSource; }
            set { command.UpdatedRowSource = value; }
        }

        #endregion
    }
}
