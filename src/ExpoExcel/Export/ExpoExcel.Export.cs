using System.Windows.Forms;
using NPOI.HSSF.Util;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;


namespace ExpoExcel.Export {
	/// <summary>
	/// Contiene le funzioni di conversione tipo valore per excel
	/// </summary>
	public enum SpreadSheetFunctions {
		DateFunction = 1
	}


	/// <summary>
	/// Contiene i puntatori a metodi delegati
	/// </summary>
	public static class Delegates {

		public delegate void ExecPastCommand();
		public delegate void WriteDataOnClipboard(string data);

	}

}
