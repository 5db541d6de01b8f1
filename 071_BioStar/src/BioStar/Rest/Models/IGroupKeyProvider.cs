/*
 * Contract for types that can supply a group key as a string.
 */
using System.Net.Http;
using BioStar.Rest.Models;

namespace BioStar.Rest.Models
{
    public interface IGroupKeyProvider
    {
        string ResolveGroupKey();
    }
}
