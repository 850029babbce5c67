/*
 * Plain data shapes for a user's plan: contracted and available counts per country, a status
 * wrapper that lists them, the used counts read back from MP_GET_USER_PLAN_STATUS, and that
 * procedure's parameter object.
 */
using PelsaNex.Entities.Pais;
using System.Collections.Generic;

namespace PelsaNex.Reposotories
{
    public class UserPlan
    {
		public string Pais { get; set; }
        public int MatricesContratadas { get; set; }
        public int MatricesDisponibles { get; set; }
        public int MunicipiosContratado { get; set; }
        public int MunicipiosDisponibles { get; set; }
    }

    public class UserPlanResponse
    {
        public string Status { get; set; }
        public List<UserPlan> Services { get; set; }
    }

    public class UserPlanStatusUsed
    {
        public int MatrizUsed { get; set; }
        public int MunicipioUsed { get; set; }
    }

    public class GetUserPlanStatusStoredProcedure
    {
        /// <summary>
        /// Filled by int.Parse of the user id string before the procedure runs.
        /// </summary>
        public int UserId { get; set; }
        public string Country { get; set; }
    }
}
