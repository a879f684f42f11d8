// Stand-in for the DynamicJson library (Codeplex.Data), which no registry here serves: Parse
// hands on to Newtonsoft.Json, whose dynamic objects give null for a missing member.
namespace Codeplex.Data
{
    public static class DynamicJson
    {
        public static dynamic Parse(string json)
        {
            return Newtonsoft.Json.Linq.JToken.Parse(json);
        }
    }
}
