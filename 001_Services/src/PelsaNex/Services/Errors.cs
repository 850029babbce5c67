/*
 * Defines the numeric outcome codes that service methods use. Failures are negative numbers, and
 * each enum numbers its own cases, so the same value means different things in different enums.
 * Only ValidateOwnership has a success value. ProductStatus is a flags enum.
 */
using PelsaNex.Entities.Matriz;
using Serilog;
using System;
using System.Web;

namespace PelsaNex.Services
{
    /// <summary>
    /// Values run from -1 to -5, with -1 for an internal error in this enum.
    /// </summary>
    public enum OblUpdateErrors
    {
        Unauthorized = -5,
        OblNotFound = -4,
        NormaMatrizNotFound = -3,
        ErrorOnStoredProcedure = -2,
        InternalServerError = -1,
    }

    public enum NormasImportErrors
    {
        /// <summary>
        /// Codes -11 to -4 name a specific lookup that found nothing; -3 to -1 repeat the
        /// authorization, procedure and internal-error cases.
        /// </summary>
        MatrizNotFound = -11,
        PlantaNotFound = -10,
        EmpresaNotFound = -9,
        UserPaisNotFound = -8,
        PaisNotFound = -7,
        TemasNotFound = -6,
        PlantaAlcancesNotFound = -5,
        SystemAlcancesNotFound = -4,
        Unauthorized = -3,
        ErrorOnStoredProcedure = -2,
        InternalServerError = -1,
    }

    public enum ValidateOwnership
    {
        Unathorized = -4,
        NormaMatrizNotFound = -3,
        ObligacionNotFound = -2,
        InternalServerError = -1,
        /// <summary>
        /// The only positive value, so a caller can test for success with a value above zero.
        /// </summary>
        Validated = 1
    }

    public enum NormasGetErrors
    {
        MatrizNotFound = -11,
        PlantaNotFound = -10,
        EmpresaNotFound = -9,
        UserNotFound = -8,
        Unauthorized = -7,
        /// <summary>
        /// Failures go from -11 to -3; this enum has no -1 or -2.
        /// </summary>
        PaginationCountInternalServerError = -6,
        ErrorOnStoredProcedure = -5,
        InternalServerError = -4,
        PaginationOverflow = -3
    }

    public enum NormasDisableErrors
    {
        Unathorized = -4,
        NormaNotFound = -3,
        ErrorOnStoredProcedure = -2,
        InternalServerError  = -1
    }

    public enum NormasFindErrors
    {
        Unathorized = -4,
        NormaNotFound = -3,
        ErrorOnStoredProcedure = -2,
        InternalServerError = -1
    }

    /// <summary>
    /// Values combine bitwise, so Active | Inactive is 3.
    /// </summary>
    [Flags]
    public enum ProductStatus
    {
        Active = 1,
        Inactive = 2
    }
}
