using Newtonsoft.Json;
using System.Configuration;
using System.Net.Http;
using System.Threading.Tasks;

namespace Contract.BatteryLib
{
    /// <summary>
    /// The client side of the battery service, at the address that appSettings key
    /// BatteryServiceUrl of the host's configuration file gives.
    /// </summary>
    public class BatteryClient
    {
        private static readonly HttpClient httpClient = new HttpClient();

        /// <summary>
        /// Reads the battery of the device with that handle. Throws when the service does not
        /// answer with success, as for a handle it does not know.
        /// </summary>
        public async Task<Battery> GetByDeviceHandle(uint handle)
        {
            using (var response = await httpClient.GetAsync(ConfigurationManager.AppSettings["BatteryServiceUrl"] + "battery/" + handle))
            {
                response.EnsureSuccessStatusCode();
                return JsonConvert.DeserializeObject<Battery>(await response.Content.ReadAsStringAsync());
            }
        }
    }
}
