using System.Collections.Generic;

namespace Etabs.Sdk
{
    /// <summary>
    /// SDK-friendly ETABS interface.
    /// </summary>
    public interface IEtabs
    {
        /// <summary>Saved path of the model.</summary>
        string ModelPath { get; }

        /// <summary>The ETABS API model object (for example <c>cSapModel</c>).</summary>
        object SapModel { get; }

        /// <summary>The host application object.</summary>
        object Application { get; }

        /// <summary>Table from the ETABS database by name.</summary>
        /// <remarks>
        /// Tables from GetTable look up columns ignoring case and give empty text for missing
        /// cells, so header capitalisation need not match.
        /// </remarks>
        Table GetTable(string tableName);
        IList<string> GetTableNames();
        IList<string> GetStories();
        IList<string> GetLoadCases();
        IList<string> GetLoadCombos();

        /// <summary>Run the analysis.</summary>
        void RunAnalysis();
        /// <summary>Save the model.</summary>
        void Save();
    }
}
