/*
 * Downloads the report list from Constant.BaseUrl and deserializes the JSON array into FluMap
 * objects, one per element; a non-success response makes GetStringAsync throw.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using FluMapTracker.Models;
using Newtonsoft.Json;

namespace FluMapTracker.Services
{
    public class FluService
    {
        private readonly HttpClient _httpClient = new HttpClient();

        public async Task<List<FluMap>> GetFluMapAsync()
        {
            var json = await _httpClient.GetStringAsync(Constant.BaseUrl);
            return JsonConvert.DeserializeObject<List<FluMap>>(json);
        }
    }
}
