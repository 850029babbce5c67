/*
 * Derives a user's subscription state from WHMCS billing data. The token subject and email resolve
 * the local user id, which is created from the WHMCS client the first time it is seen. The
 * client's products are then read to grant or revoke per-country access, infer an overall status,
 * or build per-country plan quotas. Only products named exactly "Matrices Pro" count, and only
 * those whose WHMCS status is exactly "Active" are active. Every WHMCS call is async and is waited
 * on synchronously.
 */
using PelsaNex.Entities.Country;
using PelsaNex.Entities.User;
using PelsaNex.Helpers;
using PelsaNex.Models;
using PelsaNex.Reposotories;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using PelsaNex.Repositories;

namespace PelsaNex.Services
{
    public class WHMCSService
    {
        public const string PREMIUM_PRODUCT_NAME = "Matrices Pro";
        /// <summary>
        /// This is the WHMCS spelling of an active product, which differs from the lowercase
        /// STATUS_ACTIVE value this service returns.
        /// </summary>
        public const string ACTIVE_PRODUCT_STATUS = "Active";
        public const string STATUS_ACTIVE = "active";
        public const string STATUS_INACTIVE = "inactive";

        //Addons
        public const string ADDON_MATRIZ = "Matriz";
        public const string ADDON_MUNICIPIO = "Municipio";

        //PLAN MINIMO
        public const int PLAN_MIN_MATRIZ = 2;
        /// <summary>
        /// Base quotas that every plan includes before addon quantities are added.
        /// </summary>
        public const int PLAN_MIN_MUNICIPIO = 1;

        /// <summary>
        /// Returns "inactive" when the product list is missing, holds no "Matrices Pro" product, or
        /// none of them is "Active". One active premium product is enough for "active".
        /// </summary>
        public static string InferStatus(WhmcsClientsProductsResponseModel clientProducts)
        {
            if (clientProducts == null || clientProducts.products == null || clientProducts.products.product == null)
            {
                return STATUS_INACTIVE;
            }
            else
            {
                //Filtros de productos whmcs hay que ver si se activa o inactiva
                var productList = clientProducts.products.product;
                var queryName = productList.FindAll(p => PREMIUM_PRODUCT_NAME.Equals(p.name));
                if (queryName.Count == 0) return STATUS_INACTIVE;
                var status = queryName.FindIndex(product => ACTIVE_PRODUCT_STATUS.Equals(product.status)) != -1;
                if (!status)
                {
                    return STATUS_INACTIVE;
                }
                return STATUS_ACTIVE;
            }
        }

        public static UserStatus SyncUserStatus(string token, string subEmail)
        {
            // Only the subject claim is read from the token, and it is used with the email to
            // identify the user.
            var jwtToken = new JwtSecurityToken(token);
            string subject = jwtToken.Subject;
            var userId = GetUserId(subject, subEmail);
            var result = GetUserProducts(userId);
            // Countries are enabled first, and then stored countries outside this list are
            // disabled, so a country that stays active is never switched off in between.
            var activeCountries = GetCountriesFromProducts(result, ProductStatus.Active);
            var status = UserService.SetAccessToCountries(userId, activeCountries);
            UserService.SyncAccessToCountries(userId, activeCountries);
            return new UserStatus
            {
                Status = InferStatus(result),
                Countries = status
            };
        }
        public static UserPlanResponse GetUserPlan(string token, string subEmail)
        {
            var jwtToken = new JwtSecurityToken(token);
            string subject = jwtToken.Subject;
            var userId = GetUserId(subject, subEmail);
            UserPlanResponse result = new UserPlanResponse();
            // Starts as active and is downgraded only when no plan is built, so this status
            // depends on active premium products rather than on InferStatus.
            result.Status = STATUS_ACTIVE;
            var productResult = GetUserProducts(userId);
            // A missing product list becomes an empty one, which gives no plans and an inactive
            // status.
            List<WhmcsProduct> products = productResult.products?.product ?? new List<WhmcsProduct>();
            var services = GenerateUserPlan(userId, products);
            result.Services = services;
            if(services.Count <= 0)
            {
                result.Status = STATUS_INACTIVE;
            }
            return result;
        }

        /// <summary>
        /// Builds one UserPlan per country from active premium products. The first product for a
        /// country sets the contracted quota to its addon quantity plus the plan minimum and
        /// subtracts usage from WHMCSRepository. Later products for the same country add only their
        /// addon quantity, to both contracted and available. Example: a first product with a Matriz
        /// addon of 3 and usage of 1 gives 5 contracted and 4 available; a second product with
        /// Matriz 2 raises these to 7 and 6.
        /// </summary>
        private static List<UserPlan> GenerateUserPlan(string id, List<WhmcsProduct> userProducts)
        {
            List<UserPlan> userPlans = new List<UserPlan>();
            foreach (var product in userProducts)
            {
                if (!ACTIVE_PRODUCT_STATUS.Equals(product.status) || !PREMIUM_PRODUCT_NAME.Equals(product.name)) continue;
                var country = GetCountryFromProductConfig(product);
                var addons = GetOrderAddons(product.orderid);
                var userPlanResult = userPlans.Find(x => x.Pais == country);
                var matrizDataPlan = addons.data.Find(addon => ADDON_MATRIZ.Equals(addon.name));
                var municipioDataPlan = addons.data.Find(addon => ADDON_MUNICIPIO.Equals(addon.name));

                if (userPlanResult != null)
                {
                    if (matrizDataPlan != null)
                    {
                        userPlanResult.MatricesContratadas += matrizDataPlan.qty;
                        userPlanResult.MatricesDisponibles += matrizDataPlan.qty;
                    }
                    if (municipioDataPlan != null)
                    {
                        userPlanResult.MunicipiosContratado += municipioDataPlan.qty;
                        userPlanResult.MunicipiosDisponibles += municipioDataPlan.qty;
                    }
                }
                else
                {
                    int matricesContratadas = matrizDataPlan != null ? matrizDataPlan.qty + PLAN_MIN_MATRIZ : PLAN_MIN_MATRIZ;
                    int municipiosContratados = municipioDataPlan != null ? municipioDataPlan.qty + PLAN_MIN_MUNICIPIO : PLAN_MIN_MUNICIPIO;
                    // Usage is fetched once per country, only when its plan is first created.
                    var userPlanStatus = WHMCSRepository.GetUserPlanStatus(id, country);
                    userPlans.Add(new UserPlan
                    {
                        Pais = country,
                        MatricesContratadas = matricesContratadas,
                        MunicipiosContratado = municipiosContratados,
                        MatricesDisponibles = matricesContratadas - userPlanStatus.MatrizUsed,
                        MunicipiosDisponibles = municipiosContratados - userPlanStatus.MunicipioUsed
                    });
                }
            }
            return userPlans;
        }



        /// <summary>
        /// Resolves the local user id from the token subject. When none is stored, it looks up the
        /// WHMCS client by email, uses that client's id, and saves the subject-to-id mapping so
        /// later calls find it locally.
        /// </summary>
        public static string GetUserId(string sub, string subEmail)
        {
            var request = new DataRequest();
            request.Uuid = sub;
            string userId = UsuarioRepository.GetIdUsuario(request)?.Id;
            if (userId == null)
            {
                // The async call runs on a thread-pool thread while this thread blocks for its
                // result.
                var client = Task.Run(() => WHMCSRepository.GetClientsDetailsByEmailAsync(subEmail)).GetAwaiter().GetResult();
                if (client == null)
                {
                    // A null client ends the call with this exception, and nothing is saved.
                    throw new Exception("Could not connect with WHMCS");
                }
                userId = client.id.ToString();
                UsuarioRepository.SaveUsuario(sub, userId, subEmail);
            }
            return userId;
        }

        /// <summary>
        /// Lists the country of each premium product whose state matches the ProductStatus flags:
        /// Active selects "Active" products, Inactive selects the rest, and both together select
        /// all. Products without a country option are skipped, and a country appears once for each
        /// matching product.
        /// </summary>
        public static List<string> GetCountriesFromProducts(WhmcsClientsProductsResponseModel products, ProductStatus status)
        {
            var list = new List<string>();
            products.products?.product?.ForEach(product =>
            {
                var isActive = ACTIVE_PRODUCT_STATUS.Equals(product.status);
                if ((isActive && status.HasFlag(ProductStatus.Active) ||
                !isActive && status.HasFlag(ProductStatus.Inactive)) &&
                PREMIUM_PRODUCT_NAME.Equals(product.name))
                {
                    var country = GetCountryFromProductConfig(product);
                    if(country != null)
                    {
                        list.Add(country);
                    }
                }
            });
            return list;
        }

        public static OrderAddonResponse GetOrderAddons(long orderId)
        {
            var result = Task.Run(() => WHMCSRepository.GetOrderAddons(orderId)).GetAwaiter().GetResult();
            return result;
        }
        public static WhmcsClientsProductsResponseModel GetUserProducts(string id)
        {
            var result = Task.Run(() => WHMCSRepository.GetClientsProductsByIdAsync(id)).GetAwaiter().GetResult();
            return result;
        }

        public static bool RegisterUser(RegisterUserModel request)
        {
            return UsuarioRepository.Register(request);
        }

        /// <summary>
        /// Accepts the option label with or without the accent, and returns null when no option
        /// carries either label.
        /// </summary>
        public static string GetCountryFromProductConfig(WhmcsProduct product)
        {
            var config = product.configoptions.configoption.Find(
                                config => config.option.Equals("Pais") || config.option.Equals("País")
                                );
            return config?.value;
        }
    }
}
