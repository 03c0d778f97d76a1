using System;
using System.Collections.Generic;

namespace Obrivel.Excel
{
    /// <summary>
    /// One table file of rows of T (the tutorial tables): a plain JSON array of objects whose keys are T's
    /// public fields, read at once from Resources "Tables/&lt;FileName&gt;" through ManagerBundle. A
    /// missing file gives no rows.
    /// </summary>
    public class TableDataSource<T>
    {
        public string FileName { get; private set; }
        public List<T> Datas { get; private set; }
        /// <summary>The rows by the key that the getter gives for them.</summary>
        public Dictionary<string, T> DataMaps { get; private set; }

        public TableDataSource(string inFileName, Func<T, string> inGetKey, Action<TableDataSource<T>> inOnParsed)
        {
            FileName = inFileName;
            Datas = new List<T>();
            DataMaps = new Dictionary<string, T>();
            ManagerBundle.GameBundle.GetTableDataAsync(inFileName, (file) =>
            {
                if (file != null)
                    Datas = SimpleJson.SimpleJson.DeserializeObject<List<T>>(file.text);
                foreach (T row in Datas)
                    DataMaps[inGetKey(row)] = row;
                if (inOnParsed != null)
                    inOnParsed(this);
            });
        }
    }
}
