/*
 * Contract for asynchronously turning a date string into a string result.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using BioStar.Rest.Models;

namespace BioStar.Rest.Models
{
    public interface IAsyncLookup
    {
        Task<string> LookupAsync(string date);
    }
}
