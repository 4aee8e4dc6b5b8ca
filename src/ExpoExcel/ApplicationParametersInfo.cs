using System.Threading;
using ExpoExcel.Export;

namespace ExpoExcel
{
    /// <summary>
    /// Parametri di esecuzione dell'applicazione e stato dell'esportazione in corso
    /// </summary>
    internal class ApplicationParametersInfo
    {
        // Percorso del file di esportazione e suo contenuto
        public string nomefile;
        public string contenutoFile;

        // Opzione /hs=none: nessuno stile sull'intestazione
        public bool HideHeader;

        public Delegates.WriteDataOnClipboard WriteDataOnClipboard;
        public SynchronizationContext MainFormSyncContext;

        // Listini: fogli, stili, riga e foglio correnti, cella multipla (@ci ... @cf)
        public SheetInfo[] ArrFogli;
        public ExcelItemStyleInfo[] ArrStili;
        public short Row;
        public string NomeFoglio;
        public short nrFoglio;
        public bool CI;
        public string CellaMultipla;
        public string CellaMultiplaStile;
        public string NomeStile;
    }
}
