/*
 * Synchronous entreprise lookups through the BaseService CreateGet helper, one against the
 * GetByUserId endpoint and one against GetEntrepriser, each deserialized as a List of Entreprise
 * inside the returned Result.
 */
using AppLibrary.Database;
using AppLibrary.Model;
using AppLibrary.NewDesign;
using System.Collections.Generic;

namespace AppLibrary.Service
{
    public class EntrepriseService : BaseService
    {
        private static EntrepriseService cCurrentInstance;

        /// <summary>
        /// Created on first read and shared by every later caller.
        /// </summary>
        public static EntrepriseService Current
        {
            get
            {
                if (cCurrentInstance == null)
                    cCurrentInstance = new EntrepriseService();
                return cCurrentInstance;
            }
        }

        public Result EntrepriseGet()
        {
            // No user id is appended here, so the query carries none.
            var url = Constants.BaseUrl + $"Entreprise/GetByUserId/";
            Result result = this.CreateGet<List<Entreprise>>(url, Constants.DEFAULT_TIMEOUT, false);
            return result;
        }

        public Result EntrepriseGetAll()
        {
            var url = Constants.BaseUrl + $"Entreprise/GetEntrepriser/";
            Result result = this.CreateGet<List<Entreprise>>(url, Constants.DEFAULT_TIMEOUT, false);
            return result;
        }
    }
}
