/*
 * Maps an issuer search request to the repository's stored-procedure request, converting each of
 * its five string ids through CastHelper.GetIdFromString, and returns the issuers the repository
 * finds.
 */
using PelsaNex.Helpers;
using PelsaNex.Models;
using PelsaNex.Reposotories;
using System.Collections.Generic;
using System.Web;

namespace PelsaNex.Services
{
    public class OrganismoService
    {
        public static List<OrganismoResponseModel> GetIssuer(OrganismoRequestModel request)
        {
            var list = OrganismoRepository.GetIssuer(new GetOrganismoSpRequest()
            {
                IDAlcance = CastHelper.GetIdFromString(request.IDAlcance),
                IDPais = CastHelper.GetIdFromString(request.IDPais),
                IDRegion = CastHelper.GetIdFromString(request.IDRegion),
                IDProvincia = CastHelper.GetIdFromString(request.IDProvincia),
                IDMunicipio = CastHelper.GetIdFromString(request.IDMunicipio)
            });
            return list;
        }
    }
}
