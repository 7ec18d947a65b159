using TorteMex.Model;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace TorteMex.Http
{
    public class GetTool
    {
        /// <summary>
        /// Never throws: non-success statuses and exceptions come back as a serialised error
        /// result, so callers always parse JSON.
        /// </summary>
        public static string GetResponse(string url, string token)
        {
            try
            {
                // A new client per call, disposed with its reply; .Result blocks the calling
                // thread until the reply arrives.
                using (HttpClient client = new HttpClient())
                {
                    // Calls made before sign-in carry no token, and the header refuses an empty one.
                    if (!string.IsNullOrEmpty(token)) client.DefaultRequestHeaders.Add("Authorization", token);
                    using (HttpResponseMessage msg = client.GetAsync(url).Result)
                    {
                        Task<string> task = msg.Content.ReadAsStringAsync();
                        if (msg.IsSuccessStatusCode)
                        {
                            return task.Result;
                        }
                        return JsonConvert.SerializeObject(ResultCLI.Error(task.Result));
                    }
                }
            }
            catch (Exception ex)
            {
                return JsonConvert.SerializeObject(ResultCLI.Error(ex.ToString()));
            }
        }
    }
}
