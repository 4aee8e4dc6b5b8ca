/*
 * Declares two internal structs that carry Excel export settings as plain strings:
 * ExcelItemStyleInfo for one item's alignment, font, border, number and margin values, and
 * SheetInfo for sheet-wide values. Every field is a string, so converting to numbers, enums or
 * NPOI styles happens wherever they are read, and a field left unset stays null.
 */
using System.Windows.Forms;
using System.Drawing;
using NPOI.HSSF.Util;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Braranex.SDK.Styles.CSS;


namespace ExpoExcel {
	/// <summary>
	/// Proprietà del testo di un item excel
	/// </summary>
	internal struct ExcelItemStyleInfo {
		public string UnioneCelle;

		public string AllineamentoOriz;

		public string AllineamentoVert;
		public string ControlloTesto;
		public string BackgroundColor;


		public string Font;
		public string Grassetto;
		public string Sottolineato;
		public string Corsivo;
		public string Color;
		public string FontSize;


		public string Border;
		public string BorderLeft;
		public string BorderRight;
		public string BorderTop;
		public string BorderDown;
		public string RowSize;


		public string Tipo;
		public string Decimali;
		public string FormatoNumero;
		public string TestoCapo;
		public string AltezzaAdattamentoRiga;
		public string LunghezzaMaxRiga;

		public string MarginTop;
		public string MarginDown;
		public string MarginLeft;
		public string MarginRight;
		public string HeaderMargin;
		public string FooterMargin;
        public string OrizAlign;
    }


	/// <summary>
	/// Contiene le proprieta di headers o footers del foglio
	/// </summary>
	internal struct SheetInfo {

		/// <summary>
		/// The margin fields and OrizAlign share names with ExcelItemStyleInfo, but the two structs
		/// are unrelated types, so values move between them only field by field.
		/// </summary>
		public string Nome;
		public string Orientamento;
		public string LarghezzaColonne;
		public string MarginTop;
		public string MarginDown;
		public string MarginLeft;
		public string MarginRight;
		public string HeaderMargin;
		public string FooterMargin;
        public string OrizAlign;
    }
}
