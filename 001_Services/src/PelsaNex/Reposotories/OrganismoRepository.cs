/*
 * Fetches OrganismoResponseModel rows from MP_GET_ORGANISMOS for the given request and returns the
 * list as RequestRepository gives it.
 */
using PelsaNex.Models;
using PelsaNex.Repositories;
using System.Collections.Generic;
using System.Web;

namespace PelsaNex.Reposotories
{
    public class OrganismoRepository
    {
        public static List<OrganismoResponseModel> GetIssuer(GetOrganismoSpRequest request)
        {
            return RequestRepository.Request<OrganismoResponseModel>("MP_GET_ORGANISMOS", request);
        }
    }
}
