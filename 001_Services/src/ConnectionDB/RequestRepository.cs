/*
 * Runs a named stored procedure through DbConnection and turns its JSON text result into a typed
 * list. Most repository methods here use it for their lookups, counts, creates, updates and
 * deletes.
 */
using System;
using System.Collections.Generic;
using PelsaNex.ConnectionDB;

namespace PelsaNex.Repositories
{
    public class RequestRepository
    {
        /**
         * <summary>Método cutre, pero no se necesita más ahora mismo.</summary>
         * 
         * <param name="procedureName">string: el nombre de store procedure.</param>
         * <param name="procedureParams">object</param>
         * 
         * <returns>List<![CDATA[<T>]]></returns>
         */
        public static List<T> Request<T>(string procedureName, dynamic procedureParams) where T : new()
        {
            try
            {
                string result = null;
                var connection = new DbConnection();

                // The parameter object goes through WrapParameters before execution, so the
                // procedure receives the wrapped form rather than the caller's model.
                object transformedParams = connection.WrapParameters(procedureParams);
                result = connection.ExecuteStoredProcedure(procedureName, transformedParams);

                List<T> finalResult = JsonHelper.Deserialize<List<T>>(result);

                // An empty list is turned into null, so callers must test for null rather than for
                // Count == 0.
                if (finalResult == null || finalResult.Count == 0)
                {
                    return null;
                }

                return finalResult;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
