// Stand-in for the report service client: runs the statement it is given on MariaDB with
// sql_mode=ORACLE (schema in stubs/schema.sql) and returns the result with the database's column
// types, as the real service does.
using System.Data;
using MySqlConnector;

public class IntexReptServBLClient
{
    private readonly string connectionString;

    public IntexReptServBLClient(string connectionString)
    {
        this.connectionString = connectionString;
    }

    public DataSet GetDataSet(string sql)
    {
        DataSet ds = new DataSet();
        using (MySqlConnection connection = new MySqlConnection(connectionString))
        {
            connection.Open();
            new MySqlCommand("SET SESSION sql_mode='ORACLE'", connection).ExecuteNonQuery();
            using (MySqlDataReader reader = new MySqlCommand(sql, connection).ExecuteReader())
            {
                DataTable table = ds.Tables.Add("Table");
                for (int i = 0; i < reader.FieldCount; i++)
                    table.Columns.Add(reader.GetName(i), reader.GetFieldType(i));
                while (reader.Read())
                {
                    DataRow row = table.NewRow();
                    for (int i = 0; i < reader.FieldCount; i++)
                        row[i] = reader.GetValue(i);
                    table.Rows.Add(row);
                }
            }
        }
        return ds;
    }
}
