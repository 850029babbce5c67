/*
 * Runs SQL Server stored procedures and turns each result row into a new T by matching column
 * names to property names. The constructor reads the "ConnectionString" entry from the config file
 * once, and every call on the instance uses that string. GetListData optionally turns a parameter
 * object into a string dictionary, which becomes VarChar parameters. ExecuteStoreProcedure opens a
 * connection, runs the procedure and calls GenericListLoad once per row. A SqlException is logged
 * and swallowed, so the caller gets whatever rows were read before it, possibly an empty list,
 * while other exceptions propagate.
 */
using Serilog;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using PelsaNex.Converters;
using System.Diagnostics;
using PelsaNex.Extensiones;

namespace PelsaNex.ConnectionDB
{
    public class DbConnection
    {
        /// <summary>
        /// Set once in the constructor and shared by every procedure call on this instance.
        /// </summary>
        string connectionString;

        public DbConnection()
        {
            connectionString = this.GetConnectionStringConfigFile();
        }
        private string GetConnectionStringConfigFile()
        {
            // The indexer returns null for an absent entry, so a config file without
            // "ConnectionString" makes this throw and the object cannot be constructed.
            return ConfigurationManager.ConnectionStrings["ConnectionString"].ToString();
        }

        public List<T> GetListData<T>(string nameStoreProcedure)
        {
            // Passing null makes ExecuteStoreProcedure skip parameter binding entirely.
            return this.ExecuteStoreProcedure<T>(nameStoreProcedure, null);
        }

        public List<T> GetListData<T>(string nameStoreProcedure, object parameters)
        {
            // Every value arrives as a string, so each parameter reaches SQL Server as text
            // whatever its original type.
            Dictionary<string, string> parametersToStoreProcedure = parameters.ObjectToDictionary();
            return this.ExecuteStoreProcedure<T>(nameStoreProcedure, parametersToStoreProcedure);
        }

        private List<T> ExecuteStoreProcedure<T>(string nameStoreProcedure, Dictionary<string, string> parameters)
        {
            List<T> data = new List<T>();

            using (var con = new SqlConnection(this.connectionString))
            {
                try
                {
                    con.Open();

                    Debug.WriteLine("Conexion db");

                    using (var command = new SqlCommand(nameStoreProcedure, con))
                    {
                        Debug.WriteLine("Conexion Storeprocedure");

                        command.CommandType = CommandType.StoredProcedure;

                        if (parameters != null)
                        {
                            // Parameter names come from the dictionary keys, so they must match
                            // the procedure's declared parameter names.
                            command.Parameters.AddRange(this.LoadParametersForStoreProcedure(parameters).ToArray());
                        }

                        using (var reader = command.ExecuteReader())
                        {
                            Debug.WriteLine("Conexion Read data");
                            while (reader.Read())
                            {
                                // The list is built one row at a time, so rows mapped before a
                                // failure stay in the returned list.
                                this.GenericListLoad(reader, ref data);
                            }
                        }
                    }
                }
                catch (SqlException ex)
                {
                    Debug.WriteLine(ex.Message);
                    ex.toLog("Error:Conexion en la base de datos.");
                }
            }

            // Reached on success and after a caught SqlException; callers cannot tell an empty
            // result from a failed call.
            return data;
        }

        private List<SqlParameter> LoadParametersForStoreProcedure(Dictionary<string, string> parameters)
        {
            List<SqlParameter> SqlParamsCollection = new List<SqlParameter>();
            // Every parameter is declared VarChar with size 200, whatever type the procedure
            // itself declares.
            int size = 200;

            foreach (var param in parameters)
            {
                SqlParameter p = new SqlParameter();
                // A key "IDPlanta" becomes the parameter "@IDPlanta".
                p.ParameterName = "@" + param.Key;
                p.SqlDbType = SqlDbType.VarChar;
                p.Size = size;
                p.Value = param.Value;
                SqlParamsCollection.Add(p);
            }

            return SqlParamsCollection;
        }

        private void GenericListLoad<T>(SqlDataReader data, ref List<T> ListData)
        {

            // T needs a public parameterless constructor; a new instance is made for every row.
            T Pojo = Activator.CreateInstance<T>();
            Type type = Pojo.GetType();

            for (int i = 0; i < data.FieldCount; i++)
            {
                // NULL columns are skipped, leaving the property at its default value.
                if (!(data.IsDBNull(i)))
                {
                    Debug.WriteLine(data.GetName(i));
                    // The lookup is by exact column name; a column with no matching public
                    // property leaves prop null and SetValue then throws.
                    var prop = type.GetProperty(data.GetName(i));
                    var dataPojo = data.GetValue(i);

                    // Converts the database value to the property's type, for example an int
                    // column value 5 into a string property becomes "5".
                    prop.SetValue(Pojo, Convert.ChangeType(dataPojo, prop.PropertyType));
                }

            }

            ListData.Add(Pojo);


        }


        /// <summary>
        /// Builds one block per error in the exception, each holding its index, message, source and
        /// procedure on separate lines.
        /// </summary>
        private string GenerateErrorMessage(SqlException ex)
        {
            string messageError = "";
            for (int i = 0; i < ex.Errors.Count; i++)
            {
                messageError += "Index #" + i + "\n" +
                    "Message: " + ex.Errors[i].Message + "\n" +
                    "Source: " + ex.Errors[i].Source + "\n" +
                    "Procedure: " + ex.Errors[i].Procedure + "\n";
            }
            return messageError;
        }

    }
}
