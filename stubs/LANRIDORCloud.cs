// Stand-in for the online balance sheet service: reads the sheets from CSV files instead.
using System;
using System.IO;

namespace LANRIDOR
{
    public static class LANRIDORCloud
    {
        /// <summary>
        /// Sheet sheetName of sheetId is the file {folder}/{sheetId}/{sheetName}.csv, where the folder is
        /// the environment variable BALANCE_SHEETS, or "sheets" beside the program. The first row names
        /// T's fields; each other row is one T. Null when there is no such sheet.
        /// </summary>
        public static T[] ReadSheet<T>(string sheetId, string sheetName) where T : new()
        {
            string folder = Environment.GetEnvironmentVariable("BALANCE_SHEETS") ?? Path.Combine(AppContext.BaseDirectory, "sheets");
            string path = Path.Combine(folder, sheetId, sheetName + ".csv");
            if (!File.Exists(path))
                return null;

            string[] lines = File.ReadAllLines(path);
            string[] fields = lines[0].Split(',');
            var rows = new T[lines.Length - 1];
            for (int i = 1; i < lines.Length; i++)
            {
                object row = new T();
                string[] cells = lines[i].Split(',');
                for (int j = 0; j < fields.Length; j++)
                {
                    var field = typeof(T).GetField(fields[j].Trim());
                    field.SetValue(row, Convert.ChangeType(cells[j].Trim(), field.FieldType));
                }
                rows[i - 1] = (T)row;
            }
            return rows;
        }
    }
}
