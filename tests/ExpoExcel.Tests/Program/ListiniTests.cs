/*
 * Runs ExpoExcel with MS_EXCEL on one price list file and checks the workbook with NPOI. The file
 * has style blocks 1 to 4 under @STILE_INI, sheet blocks between @FOGLIO_INI and @FOGLIO_FIN, and
 * data after @DATI, where a "|NN" suffix applies style NN to a line, as the assertions bear out.
 * @ci/@cf enclose one multi-line cell, and @PAGE ends a page.
 */
using System.Linq;
using NPOI.SS.UserModel;
using Xunit;

namespace ExpoExcel.Tests.Program
{
    /// <summary>
    /// Price lists (@LISTINI=LISTINI) built through Excel
    /// </summary>
    public class ListiniTests
    {
        [Fact]
        public void PriceList_WritesSheetsStylesCurrencyAndMultiLineCells()
        {
            using (var run = new ProgramRun("MS_EXCEL"))
            {
                run.Write("LISTINO.TXT",
                    "@LISTINI=LISTINI",
                    "@STILE_INI",
                    "1{", "font=Arial", "font-size=14", "grassetto=true", "color=2", "background-color=5",
                    "allineamento_oriz=centro", "unionecelle=01-03-03", "border=2", "}",
                    "2{", "decimali=2", "allineamento_oriz=destra", "borderdown=1", "}",
                    "3{", "testo_capo=1", "altezza_adattamento_riga=15", "}",
                    "4{", "margintop_print=2", "orizalign_print=true", "}",
                    "@FOGLIO_INI|4", "NOME=Listino", "ORIENTAMENTO=ORIZZONTALE", "LARGHEZZA_COLONNA=01:30;02-03:12", "@FOGLIO_FIN",
                    "@DATI",
                    "Listino prezzi 2024|01",
                    "Importi in EUR",
                    "A01\tPenna\t125,50|02",
                    "@ci|03", "Riga uno", "Riga due", "@cf",
                    "@PAGE",
                    "@FOGLIO_INI", "NOME=Accessori", "@FOGLIO_FIN",
                    "@DATI",
                    "C03\tGomma\t2,00|02",
                    // A currency no culture has keeps the default symbol
                    "Importi in ZZZ",
                    "C04\tMatita\t1,00|02");
                // A user in Italy: prices are read with the Italian separators
                run.Run(run.PathOf("LISTINO.TXT"), lang: "it_IT.UTF-8");

                // Accessori: "C03" is on row 0 and "C04" on row 2, after the ZZZ line, which
                // leaves the euro format in place.
                var wb = run.ReadXls("LISTINO.xls");
                var listino = wb.GetSheet("Listino");
                Assert.Equal(2.0, wb.GetSheet("Accessori").GetRow(0).GetCell(2).NumericCellValue);
                Assert.StartsWith("[$€-84]", wb.GetSheet("Accessori").GetRow(2).GetCell(2).CellStyle.GetDataFormatString());

                var title = listino.GetRow(0).GetCell(0);
                Assert.Equal("Listino prezzi 2024", title.StringCellValue);
                // Style 1 has unionecelle=01-03-03, so the title spans rows 0 to 2 and columns A
                // to C; the next line, "Importi in EUR", starts on row 3.
                Assert.Equal("A1:C3", listino.GetMergedRegion(0).FormatAsString());
                Assert.True(title.CellStyle.GetFont(wb).IsBold);
                Assert.Equal(14, title.CellStyle.GetFont(wb).FontHeightInPoints);
                Assert.Equal(HorizontalAlignment.Center, title.CellStyle.Alignment);
                // Style 1's border=2 shows up as a thick border, while style 2's borderdown=1
                // gives the thin bottom border checked below.
                Assert.Equal(BorderStyle.Thick, title.CellStyle.BorderTop);

                // The A01 line is on row 4, after the merged title rows and the EUR line; its
                // style 2 sets decimali=2, which gives the #,##0.00 tail of the format.
                var price = listino.GetRow(4).GetCell(2);
                Assert.Equal(125.5, price.NumericCellValue);
                Assert.Equal("[$€-" , price.CellStyle.GetDataFormatString().Substring(0, 4));
                Assert.EndsWith("#,##0.00", price.CellStyle.GetDataFormatString());
                Assert.Equal(BorderStyle.Thin, price.CellStyle.BorderBottom);

                var multiLine = listino.GetRow(5).GetCell(0);
                Assert.StartsWith("Riga uno\r\nRiga due", multiLine.StringCellValue);
                Assert.True(multiLine.CellStyle.WrapText);
                // The row is asserted at 30 points, twice style 3's altezza_adattamento_riga of
                // 15, for its two lines.
                Assert.Equal(30, listino.GetRow(5).HeightInPoints);

                Assert.True(listino.PrintSetup.Landscape);
                Assert.True(listino.HorizontallyCenter);
                // @PAGE follows the multi-line cell on row 5, so the only row break is at 5.
                Assert.Equal(new[] { 5 }, listino.RowBreaks.ToArray());
                // LARGHEZZA_COLONNA gives column 01 a width of 30 and columns 02 to 03 a width of
                // 12, so column 0 must be wider.
                Assert.True(listino.GetColumnWidth(0) > listino.GetColumnWidth(1));
            }
        }
    }
}
