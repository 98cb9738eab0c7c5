/*
 * Runs SQL Server commands for callers that pass either a connection string or an open
 * transaction. The connection-string overloads open their own connection and dispose it before
 * returning, so no connection outlives the call. The transaction overloads run on the
 * transaction's connection and leave commit and disposal to the caller. Every path builds its
 * command through CreateCommand and clears the command's parameters after use. That clearing lets
 * the caller's SqlParameter objects be added to another command, since a parameter can belong to
 * only one collection at a time.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace DataAccessHelper
{
    /// <summary>
    /// SQL Server 数据访问
    /// </summary>
    public static class SQLServerHepler
    {
        public static DataTable DataTable(string connectionString, CommandType commandType, string commandText, params SqlParameter[] parameters)
        {
            // There is no Open call here because SqlDataAdapter.Fill opens a closed connection
            // itself and closes it again when it is done.
            using (SqlConnection connection = new SqlConnection(connectionString))
            using (SqlCommand command = CreateCommand(connection, null, commandType, commandText, parameters))
            using (SqlDataAdapter adapter = new SqlDataAdapter(command))
            {
                DataTable table = new DataTable();
                adapter.Fill(table);
                command.Parameters.Clear();
                return table;
            }
        }

        public static DataRow DataRow(string connectionString, CommandType commandType, string commandText, params SqlParameter[] parameters)
        {
            DataTable table = DataTable(connectionString, commandType, commandText, parameters);
            // Only the first row is returned, though DataTable still loads the whole result; an
            // empty result gives null rather than throwing.
            return table.Rows.Count > 0 ? table.Rows[0] : null;
        }

        public static object ExecuteScalar(string connectionString, CommandType commandType, string commandText, params SqlParameter[] parameters)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                // The connection must be open before the shared private overload runs, because
                // executing a command does not open its connection.
                connection.Open();
                return ExecuteScalar(connection, null, commandType, commandText, parameters);
            }
        }

        public static object ExecuteScalar(SqlTransaction transaction, CommandType commandType, string commandText, params SqlParameter[] parameters)
        {
            // transaction.Connection becomes null once the transaction is committed or rolled
            // back, so the transaction must still be active when this is called.
            return ExecuteScalar(transaction.Connection, transaction, commandType, commandText, parameters);
        }

        public static int ExecuteNonQuery(string connectionString, CommandType commandType, string commandText, params SqlParameter[] parameters)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                return ExecuteNonQuery(connection, null, commandType, commandText, parameters);
            }
        }

        public static int ExecuteNonQuery(SqlTransaction transaction, CommandType commandType, string commandText, params SqlParameter[] parameters)
        {
            return ExecuteNonQuery(transaction.Connection, transaction, commandType, commandText, parameters);
        }

        private static object ExecuteScalar(SqlConnection connection, SqlTransaction transaction, CommandType commandType, string commandText, SqlParameter[] parameters)
        {
            using (SqlCommand command = CreateCommand(connection, transaction, commandType, commandText, parameters))
            {
                // The result is the first column of the first row, or null when there is no row; a
                // database NULL comes back as DBNull.Value.
                object result = command.ExecuteScalar();
                command.Parameters.Clear();
                return result;
            }
        }

        private static int ExecuteNonQuery(SqlConnection connection, SqlTransaction transaction, CommandType commandType, string commandText, SqlParameter[] parameters)
        {
            using (SqlCommand command = CreateCommand(connection, transaction, commandType, commandText, parameters))
            {
                // The result is the number of rows affected; statements that report no count, such
                // as DDL or anything run under SET NOCOUNT ON, give -1.
                int result = command.ExecuteNonQuery();
                command.Parameters.Clear();
                return result;
            }
        }

        /// <summary>
        /// 参数数组中为 null 的项跳过
        /// </summary>
        private static SqlCommand CreateCommand(SqlConnection connection, SqlTransaction transaction, CommandType commandType, string commandText, SqlParameter[] parameters)
        {
            // The transaction must be given whenever the connection has a pending local
            // transaction, or SqlClient throws on execute; null runs the command outside any
            // transaction.
            SqlCommand command = new SqlCommand(commandText, connection, transaction);
            command.CommandType = commandType;
            // A null array, as when a caller passes null for the params argument, means the
            // command has no parameters.
            if (parameters != null)
            {
                foreach (SqlParameter parameter in parameters)
                {
                    if (parameter != null)
                    {
                        command.Parameters.Add(parameter);
                    }
                }
            }
            return command;
        }
    }
}
