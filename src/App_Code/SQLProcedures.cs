using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

/// <summary>
/// Runs a stored procedure from parallel arrays of names, types (V text, I integer, D date-time, DE decimal) and values.
/// </summary>
public class SQLProcedures
{
    public static DataTable SelectProcedureArr(string procedureName, string[] names, string[] types, string[] values)
    {
        using (SqlConnection con = new SqlConnection(ConfigurationManager.AppSettings["DBConnectionDefault"]))
        {
            SqlCommand cmd = new SqlCommand(procedureName, con);
            cmd.CommandType = CommandType.StoredProcedure;
            for (int i = 0; i < names.Length; i++)
            {
                if (String.IsNullOrEmpty(names[i]))
                    continue;
                SqlDbType type = types[i] == "I" ? SqlDbType.Int : types[i] == "D" ? SqlDbType.DateTime : types[i] == "DE" ? SqlDbType.Decimal : SqlDbType.VarChar;
                cmd.Parameters.Add("@" + names[i], type).Value = values[i] == null ? (object)DBNull.Value : values[i];
            }
            DataTable dt = new DataTable();
            new SqlDataAdapter(cmd).Fill(dt);
            return dt;
        }
    }
}
