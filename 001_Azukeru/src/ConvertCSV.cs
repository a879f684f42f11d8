using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Azukeru
{
    /// <summary>
    /// Reads the list of files to upload: every non-empty field of every line is one path,
    /// with the quotes around it removed; a comma inside quotes belongs to the path.
    /// </summary>
    public class ConvertCSV
    {
        public string[] GetFilePathFromCSV(string csvPath)
        {
            List<string> paths = new List<string>();
            foreach (string line in File.ReadAllLines(csvPath))
            {
                StringBuilder field = new StringBuilder();
                bool quoted = false;
                for (int i = 0; i <= line.Length; i++)
                {
                    if (i < line.Length && line[i] == '"')
                    {
                        // Inside quotes, "" stands for one quote.
                        if (quoted && i + 1 < line.Length && line[i + 1] == '"')
                        {
                            field.Append(line[++i]);
                        }
                        else
                        {
                            quoted = !quoted;
                        }
                    }
                    else if (i < line.Length && (quoted || line[i] != ','))
                    {
                        field.Append(line[i]);
                    }
                    else
                    {
                        string path = field.ToString().Trim();
                        if (path != "")
                        {
                            paths.Add(path);
                        }
                        field.Clear();
                    }
                }
            }
            return paths.ToArray();
        }
    }
}
