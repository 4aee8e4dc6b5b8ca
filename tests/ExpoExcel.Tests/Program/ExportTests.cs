/*
 * Runs the built ExpoExcel program through ProgramRun on one shared export file, once per
 * SpreadSheetType written to terminal.ini (MS_EXCEL, MS_EXCEL_V2, OO_CALC, and empty for the
 * automatic choice), then opens the resulting .xls with NPOI and checks values, styles, frozen
 * panes and the log. Each test gets a fresh folder from ProgramRun that is deleted on dispose.
 * Windows of the running program are found and answered with xdotool from the callback that
 * ProgramRun.Run calls while it waits.
 */
using System.IO;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using Xunit;

namespace ExpoExcel.Tests.Program
{
    /// <summary>
    /// ExpoExcel started on an export file, through each spreadsheet program
    /// </summary>
    public class ExportTests
    {
        /// <summary>
        /// The first line yields no sheet row, so each later line lands one row up: "Codice" on row
        /// 0, "A01" on 1, "B02" on 2, "int=SERKEY" on 3 and "Caffè" on 4, as the assertions read
        /// them.
        /// </summary>
        private static readonly string[] ExportFile =
        {
            "A\tA\t2\t0\tD\tZ",
            "Codice\tDescrizione\tPrezzo\tQta\tData",
            "<%%ROW f_bold=1%%>A01\tPenna\t1.234,50\t3\t31/01/2024",
            "B02\tMatita\t0,75\t10\t01/02/2024",
            "int=SERKEY\tSerie \"A\"",
            "Caffè\t=\"x;ROUND(\"\t=C2*D2\t=IF(C2>0;ROUND(C2;0);\"no\")",
        };

        /// <summary>
        /// As these tests check it, a title cell has a red fill and a bold white font; NPOI returns
        /// the font through the workbook, so both are passed in.
        /// </summary>
        private static bool IsTitleStyled(IWorkbook wb, ICell cell)
        {
            var font = cell.CellStyle.GetFont(wb);
            return cell.CellStyle.FillForegroundColor == HSSFColor.Red.Index && font.IsBold && font.Color == HSSFColor.White.Index;
        }

        [Fact]
        public void MsExcel_WritesTypedValuesStyledTitleAndRowCommands()
        {
            using (var run = new ProgramRun("MS_EXCEL"))
            {
                bool dialogShown = false;
                // The callback looks for a window titled exactly AppProgressDialogForm; once
                // xdotool prints an id, it returns true and ProgramRun stops calling it, so
                // dialogShown stays true.
                run.Run(run.Write("EXPORT.TXT", ExportFile), () => dialogShown = ProgramRun.Shell("xdotool", "search --name ^AppProgressDialogForm$").Trim().Length > 0);

                var wb = run.ReadXls("EXPORT.xls");
                var sheet = wb.GetSheet("OBRETOR");
                Assert.Equal("Descrizione", sheet.GetRow(0).GetCell(1).StringCellValue);
                Assert.True(IsTitleStyled(wb, sheet.GetRow(0).GetCell(0)));
                // A split position of 1 means only the title row, row 0, is frozen.
                Assert.Equal(1, sheet.PaneInformation.HorizontalSplitPosition);

                var row = sheet.GetRow(1);
                Assert.Equal("A01", row.GetCell(0).StringCellValue);
                Assert.True(row.GetCell(0).CellStyle.GetFont(wb).IsBold);
                // 1.234,50 is read with the it-IT culture that ProgramRun writes into
                // terminal.ini: '.' groups thousands and ',' marks decimals, giving 1234.5;
                // 31/01/2024 is read day first.
                Assert.Equal(1234.5, row.GetCell(2).NumericCellValue);
                Assert.Equal(3, row.GetCell(3).NumericCellValue);
                Assert.Equal(new System.DateTime(2024, 1, 31), row.GetCell(4).DateCellValue);
                Assert.True(DateUtil.IsCellDateFormatted(row.GetCell(4)));

                // The int= prefix is dropped from the cell, and that row gets the title style.
                Assert.Equal("SERKEY", sheet.GetRow(3).GetCell(0).StringCellValue);
                Assert.True(IsTitleStyled(wb, sheet.GetRow(3).GetCell(0)));
                // Formulas keep their arguments, their functions in Italian
                var formulas = sheet.GetRow(4);
                Assert.Equal("Caffè", formulas.GetCell(0).StringCellValue);
                Assert.Equal("C2*D2", formulas.GetCell(2).CellFormula);
                // NPOI shows the formula in its stored form, with ',' between arguments, so the
                // file's ';' came through as argument separators.
                Assert.Equal("IF(C2>0,ROUND(C2,0),\"no\")", formulas.GetCell(3).CellFormula);
                Assert.True(dialogShown);
                Assert.Contains("Esportazione completata con successo", run.Log);
            }
        }

        [Fact]
        public void MsExcel_TitleRowOptions()
        {
            // Extra keys are appended to the end of the [EXPO_EXCEL] section; with
            // DisableHeaderColumnFreeze=1 the title is still styled, but no pane is frozen, so
            // PaneInformation is null.
            using (var run = new ProgramRun("MS_EXCEL", "DisableHeaderColumnFreeze=1\r\n"))
            {
                run.Run(run.Write("EXPORT.TXT", ExportFile));
                var wb = run.ReadXls("EXPORT.xls");
                Assert.True(IsTitleStyled(wb, wb.GetSheetAt(0).GetRow(0).GetCell(0)));
                Assert.Null(wb.GetSheetAt(0).PaneInformation);
            }
            // A title row command with lck=1 freezes the rows down to its own
            using (var run = new ProgramRun("MS_EXCEL", "DisableHeaderColumnFreeze=1\r\n"))
            {
                run.Run(run.Write("EXPORT.TXT", "A\tA\tZ", "Codice\tDescrizione", "<%%HEADER lck=1%%>Gruppo\tPenne", "A01\tPenna"));
                // Codice is on row 0 and the HEADER row is on row 1, so freezing down to it gives
                // a split position of 2.
                Assert.Equal(2, run.ReadXls("EXPORT.xls").GetSheetAt(0).PaneInformation.HorizontalSplitPosition);
            }
            // Options are read when the command line holds quotes: a relative name with a space
            using (var run = new ProgramRun("MS_EXCEL"))
            {
                run.Write("MY EXPORT.TXT", ExportFile);
                // Run appends this text to "ExpoExcel.exe " as it is, so the quotes reach the
                // program; the output takes the input's name with .xls, and /hs=none leaves the
                // title both unstyled and unfrozen.
                run.Run("\"MY EXPORT.TXT\" /hs=none");
                var wb = run.ReadXls("MY EXPORT.xls");
                Assert.False(IsTitleStyled(wb, wb.GetSheetAt(0).GetRow(0).GetCell(0)));
                Assert.Null(wb.GetSheetAt(0).PaneInformation);
            }
        }

        [Fact]
        public void MsExcelV2_ImportsTheCsvAndRemovesIt()
        {
            using (var run = new ProgramRun("MS_EXCEL_V2"))
            {
                run.Run(run.Write("EXPORT.TXT", ExportFile));
                var sheet = run.ReadXls("EXPORT.xls").GetSheet("OBRETOR");
                Assert.Equal("Prezzo", sheet.GetRow(0).GetCell(2).StringCellValue);
                Assert.Equal("Penna", sheet.GetRow(1).GetCell(1).StringCellValue);
                Assert.Equal(1234.5, sheet.GetRow(1).GetCell(2).NumericCellValue);
                Assert.Equal("Caffè", sheet.GetRow(4).GetCell(0).StringCellValue);
                // This type goes through EXPORT.csv beside the export file, and that file must be
                // gone once the .xls exists.
                Assert.False(File.Exists(run.PathOf("EXPORT.csv")));
            }
        }

        [Fact]
        public void OpenOfficeCalc_StylesTheTitleRow()
        {
            using (var run = new ProgramRun("OO_CALC"))
            {
                run.Run(run.Write("EXPORT.TXT", ExportFile));
                var wb = run.ReadXls("EXPORT.xls");
                var sheet = wb.GetSheetAt(0);
                // Column 4 holds Data, the last title, so the styling reaches past the first cell.
                Assert.True(IsTitleStyled(wb, sheet.GetRow(0).GetCell(4)));
                Assert.Equal("Matita", sheet.GetRow(2).GetCell(1).StringCellValue);
                // Quotes, and the text of a formula's string, come through as they are
                Assert.Equal("Serie \"A\"", sheet.GetRow(3).GetCell(1).StringCellValue);
                Assert.Equal("\"x;ROUND(\"", sheet.GetRow(4).GetCell(1).CellFormula);
                Assert.False(File.Exists(run.PathOf("EXPORT.csv")));
            }
        }

        [Fact]
        public void Automatic_UsesExcelWhenItCanBeCreated()
        {
            using (var run = new ProgramRun(""))
            {
                run.Run(run.Write("EXPORT.TXT", ExportFile));
                // An empty SpreadSheetType leaves the choice to the program; a frozen title row,
                // as with MS_EXCEL, shows that Excel was used.
                Assert.Equal(1, run.ReadXls("EXPORT.xls").GetSheet("OBRETOR").PaneInformation.HorizontalSplitPosition);
            }
        }

        [Fact]
        public void FailedInitialization_EndsWithoutStartingTheExport()
        {
            using (var run = new ProgramRun("MS_EXCEL", "CustomMsExcelCultureCode=xx-NOPE\r\n"))
            {
                // An unknown culture code makes initialization fail: the program still exits with
                // 0, writes no .xls and names the code in the log.
                Assert.Equal(0, run.Run(run.Write("EXPORT.TXT", ExportFile)));
                Assert.Empty(Directory.GetFiles(run.Dir, "*.xls"));
                Assert.Contains("xx-NOPE", run.Log);
            }
        }

        [Fact]
        public void MissingOrEmptyFile_ShowsTheMessageAndWritesNothing()
        {
            foreach (var empty in new[] { false, true })
            {
                using (var run = new ProgramRun("MS_EXCEL"))
                {
                    // The first pass names a file that does not exist; the second uses Write,
                    // which with no lines leaves "\r\n" in the file, so the file is emptied before
                    // the run.
                    var file = empty ? run.Write("EMPTY.TXT") : run.PathOf("MISSING.TXT");
                    if (empty) File.WriteAllText(file, "");
                    bool answered = false;
                    // The message box is answered with Return, again while it stays open
                    run.Run(file, () =>
                    {
                        var w = ProgramRun.Shell("xdotool", "search --name \"^Expo Excel$\"").Trim();
                        // The assignment inside the condition sets answered and is true, so Return
                        // is sent only when a window was found; returning false keeps the callback
                        // running every 100 ms until the program exits.
                        if (w.Length > 0 && (answered = true))
                            ProgramRun.Shell("xdotool", $"windowfocus --sync {w} key --window {w} Return");
                        return false;
                    });
                    Assert.True(answered);
                    Assert.Empty(Directory.GetFiles(run.Dir, "*.xls"));
                    // The log line is checked only for the empty file.
                    if (empty) Assert.Contains("Impossibile accedere al file di esportazione", run.Log);
                }
            }
        }
    }
}
