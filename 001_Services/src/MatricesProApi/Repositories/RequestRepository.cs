/*
 * Runs a stored procedure through DbConnection.GetListData and copies each returned row, property
 * by property matched by name, into a new output object. Both Request overloads throw when no list
 * comes back or when the first row carries a non-empty Error value. The two-type overload maps
 * rows into a separate TE type, the one-type overload into fresh T copies, and GetSingleResult
 * keeps only the first mapped row.
 */
using PelsaNex.ConnectionDB;
using System;
using System.Collections.Generic;
using System.Data;

namespace PelsaNex.Repositories
{
    public static class RequestRepository
    {
        public static List<TE> Request<T, TE>(string spName, dynamic storedProcedureRequest) where TE : new()
        {
            var dbConnection = new DbConnection();

            var datas = dbConnection.GetListData<T>(spName, storedProcedureRequest);

            // A null list is treated as a failed call, while an empty list is valid and yields an
            // empty result.
            if (datas == null)
            {
                throw new Exception($"No response send by SP '{spName}'");
            }

            // Only the first row is checked, and only if its type has an Error property, so result
            // types without that property never trigger this error path.
            if (datas.Count > 0 && datas[0].GetType().GetProperty("Error") != null && string.IsNullOrEmpty(datas[0].Error) == false && datas[0].Error.Length > 0)
            {
                System.Diagnostics.Debug.WriteLine("SP Error: " + datas[0].Error);
                throw new QueryException(datas[0].Error);
            }


            var items = new List<TE>();
            foreach (T data in datas)
            {
                var outputRow = new TE();
                var outputRowType = outputRow.GetType();
                var dataLenghtColumns = data.GetType().GetProperties().Length;

                for (int columnIndex = 0; columnIndex < dataLenghtColumns; columnIndex++)
                {
                    // Properties are paired by name, so output properties with no same-named
                    // source property keep their defaults.
                    var propertyName = data.GetType().GetProperties()[columnIndex].Name;
                    var outputRowPropertyInfo = outputRowType.GetProperty(propertyName);
                    var tPropertyInfo = data.GetType().GetProperty(propertyName);

                    // A source property with no counterpart on the output type is logged and
                    // skipped rather than failing the whole row.
                    if (tPropertyInfo == null || outputRowType.GetProperty(propertyName) == null)
                    {
                        System.Diagnostics.Debug.WriteLine(value: "Unable to get property " + propertyName + " in stored procedure " + spName);
                        continue;
                    }

                    var value = tPropertyInfo.GetValue(data, null);
                    // Convert.ChangeType coerces the value to the target property type, for
                    // example an int 5 into a long property becomes 5L; an incompatible value
                    // throws.
                    outputRowPropertyInfo.SetValue(outputRow, Convert.ChangeType(value, outputRowPropertyInfo.PropertyType));
                }
                items.Add(outputRow);
            }
            return items;
        }

        public static List<T> Request<T>(string spName, dynamic storedProcedureRequest)
        {
            var dbConnection = new DbConnection();

            var datas = dbConnection.GetListData<T>(spName, storedProcedureRequest);

            if (datas == null)
            {
                throw new Exception($"No response send by SP '{spName}'");
            }

            // Unlike the two-type overload, this path raises a plain Exception rather than
            // QueryException.
            if (datas.Count > 0 && datas[0].GetType().GetProperty("Error") != null && string.IsNullOrEmpty(datas[0].Error) == false && datas[0].Error.Length > 0)
            {
                throw new Exception(datas[0].Error);
            }

            var items = new List<T>();
            foreach (T data in datas)
            {
                // T has no new() constraint, so a T without a parameterless constructor fails here
                // at run time.
                var outputRow = Activator.CreateInstance<T>();
                var outputRowType = outputRow.GetType();
                var dataLenghtColumns = data.GetType().GetProperties().Length;

                for (int columnIndex = 0; columnIndex < dataLenghtColumns; columnIndex++)
                {
                    var propertyName = data.GetType().GetProperties()[columnIndex].Name;
                    var outputRowPropertyInfo = outputRowType.GetProperty(propertyName);
                    var tPropertyInfo = data.GetType().GetProperty(propertyName);

                    if (tPropertyInfo == null || outputRowType.GetProperty(propertyName) == null)
                    {
                        System.Diagnostics.Debug.WriteLine(value: "Unable to get property " + propertyName + " in stored procedure " + spName);
                        continue;
                    }

                    var value = tPropertyInfo.GetValue(data, null);
                    outputRowPropertyInfo.SetValue(outputRow, Convert.ChangeType(value, outputRowPropertyInfo.PropertyType));
                }
                items.Add(outputRow);
            }
            return items;
        }

        public static Entity GetSingleResult<Entity, Request>(string spName, Request request)
        {
            var items = Request<Entity>(spName, request);

            // An empty result gives default(Entity), which is null for reference types.
            if (items != null && items.Count > 0)
                return items[0];
            else
                return default(Entity);
        }
    }
}
