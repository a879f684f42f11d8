using System.Collections.Generic;
using System.IO;

namespace Azukeru
{
    /// <summary>
    /// Reads the list of files to upload: every non-empty field of every line is one path,
    /// with the quotes around it removed.
    /// </summary>
    public class ConvertCSV
    {
        public string[] GetFilePathFromCSV(string csvPath)
        {
            List<string> paths = new List<string>();
            foreach (string line in File.ReadAllLines(csvPath))
            {
                foreach (string field in line.Split(','))
                {
                    string path = field.Trim().Trim('"');
                    if (path != "")
                    {
                        paths.Add(path);
                    }
                }
            }
            return paths.ToArray();
        }
    }
}
