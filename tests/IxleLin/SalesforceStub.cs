using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Web.Script.Serialization;

namespace Tests.IxleLin
{
    /// <summary>
    /// The Salesforce stand-in with a user, a card file writer and what it stored.
    /// </summary>
    public class SalesforceStub : IDisposable
    {
        public string Dir = Helpers.TempDir();
        public StringBuilder Log = new StringBuilder();
        Process stub;

        /// <summary>
        /// The stand-in starts holding Accounts of these names.
        /// </summary>
        public SalesforceStub(params string[] accounts)
        {
            File.WriteAllText(Path.Combine(Dir, "records.json"), new JavaScriptSerializer().Serialize(new Dictionary<string, object> {
                { "Account", accounts.Select((n, i) => new Dictionary<string, string> { { "Id", "Acc" + i }, { "Name", n } }).ToArray() } }));
            stub = Helpers.StartStub("salesforce_server.py", "--data " + Dir + " --user user@example.com:pw:TOKEN", 8802, Log);
        }

        public void Dispose()
        {
            Helpers.Stop(stub);
        }

        /// <summary>
        /// A card row of 29 quoted fields: names, company, department, title, the first address
        /// block, phones, e-mail, URL, an empty second block, remark and memo.
        /// </summary>
        public static string Row(int i, string company, string email, string zip = "100-0001")
        {
            string[] fields = { "名" + i, "姓" + i, company, "営業部", "課長", zip, "東京都", "千代田区", "1-1", "", "03-0000-0000", "",
                "03-1111-0000", "090-0000-0000", email, "https://example.com/", "", "", "", "", "", "", "", "", "", "", "", "備考", "メモ" + i };
            return "\"" + string.Join("\",\"", fields) + "\"";
        }

        public string Cards(IEnumerable<string> rows)
        {
            string path = Path.Combine(Dir, Guid.NewGuid().ToString("N") + ".csv");
            File.WriteAllText(path, string.Join("\n", rows) + "\n");
            return path;
        }

        public List<Dictionary<string, object>> Stored(string kind)
        {
            string path = Path.Combine(Dir, "records.json");
            Dictionary<string, object> records = File.Exists(path)
                ? new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(File.ReadAllText(path)) : new Dictionary<string, object>();
            return records.ContainsKey(kind)
                ? ((System.Collections.ArrayList)records[kind]).Cast<Dictionary<string, object>>().ToList() : new List<Dictionary<string, object>>();
        }
    }
}
