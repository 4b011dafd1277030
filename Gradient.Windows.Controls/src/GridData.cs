/*
 * Takes a snapshot of a DataGrid's visible bound columns and its rows as a two-dimensional object
 * array, then prints or exports that snapshot. The constructor matches each visible column to a
 * property of the first item's type and keeps its name, width and format in a HeaderInfo. It then
 * walks the default collection view twice, once to count rows for sizing the array and once to
 * fill it by reflection. Print builds a FlowDocument table and ExportCsv writes a
 * semicolon-separated file from the same HeaderInfos and Data, reusing the font and FilterGrid
 * captured at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Documents;
using Microsoft.Win32;
using System.IO;
using System.Reflection;
using System.Printing;
using Gradient.Windows.Controls.DataGrids;

namespace Gradient.Windows.Controls
{
    /// <summary>
    /// Enthält Gridinhalte, die Sichbarkeit von Spalten
    /// sowie Spaltennamen und führt Exporte durch
    /// </summary>
    internal class GridData
    {
        /// <summary>
        /// One entry per exported column, in column order, and its index matches the second
        /// dimension of data.
        /// </summary>
        List<HeaderInfo> headerInfos;
        /// <summary>
        /// Rows by columns, filled once in the constructor; a null cell is a value that was null or
        /// could not be read.
        /// </summary>
        object[,] data;
        double fontSize;
        FontFamily fontFamily;
        /// <summary>
        /// Type of the first item, or object for an empty grid; Print also uses it as the print job
        /// description.
        /// </summary>
        Type type;
        /// <summary>
        /// Set only when the grid is a FilterGrid; Print and the CSV helpers check it for null
        /// before reading caption, date format or ignore strings.
        /// </summary>
        FilterGrid filterGrid;

        /// <summary>
        /// Initialisiert eine Instanz der GridData-Klasse
        /// </summary>
        public GridData(System.Windows.Controls.DataGrid dataGrid, bool selectedOnly = false)
        {
            this.fontSize = dataGrid.FontSize;
            this.fontFamily = dataGrid.FontFamily;
            this.filterGrid = dataGrid as FilterGrid;

            // Rows come from the default view, so its current filtering and sort order decide
            // which rows are taken and in which order.
            var view = CollectionViewSource.GetDefaultView(dataGrid.ItemsSource);
            // Property metadata comes from the first item only, so every row is read as that type;
            // an empty grid has no columns to read and gives an empty table.
            type = dataGrid.Items.Count > 0 ? dataGrid.Items[0].GetType() : typeof(object);
            // Only properties of a sealed type that is neither an interface nor an array qualify,
            // so string, enums and structs such as int or DateTime pass, while a property of an
            // unsealed class type is skipped together with its column.
            var pinfos = type.GetProperties().Where(p => !p.PropertyType.IsInterface && !p.PropertyType.IsArray && p.PropertyType.IsSealed).ToArray();

            headerInfos = new List<HeaderInfo>();

            // Typ, Catpion und Columns ermitteln
            foreach (var column in dataGrid.Columns.Where(c => c.Visibility == Visibility.Visible))
            {
                // Header-Text ermitteln
                string caption = null;
                // Path auf Datenobjekt ermitteln
                string path = null;
                // Format
                string format = null;

                // Falls die Spalte einen Context hat
                var headerContext = column.Header as ColumnHeaderContext;
                if (headerContext != null)
                {
                    // A caption that turns out empty falls back to the property name when the
                    // HeaderInfo is built.
                    caption = headerContext.Caption.ToString();
                }

                // Falls die Spalte gebunden ist
                var boundColumn = column as DataGridBoundColumn;
                if (boundColumn != null && boundColumn.Binding != null)
                {
                    // A multi-binding or a binding without a path gives no path, and the column is
                    // dropped.
                    path = (boundColumn.Binding as Binding)?.Path?.Path;
                    format = (boundColumn.Binding as Binding)?.StringFormat;
                }
                else // ColumnBindingHelper
                {
                    // Columns that are not bound columns, such as template columns, can carry
                    // their binding in FilterGrid.ColumnBindingProperty; a binding set on it is
                    // read first, then the plain property value through GetColumnBinding.
                    Binding b = BindingOperations.GetBindingBase(column, FilterGrid.ColumnBindingProperty) as Binding;
                    if (b == null)
                        b = FilterGrid.GetColumnBinding(column) as Binding;
                    if (b != null)
                    {
                        path = b.Path?.Path;
                        format = b.StringFormat;
                    }
                }

                // Falls ein Path ermittelt werden konnte
                if (path != null)
                {
                    // The path must equal a property name of the item type, so a nested path like
                    // "Address.City" or an indexer matches nothing and the column is left out.
                    var pi = pinfos.FirstOrDefault(p => p.Name == path);
                    if (pi != null)
                    {
                        // Width is the column's rendered width at this moment, and Print uses it
                        // as the printed column width.
                        headerInfos.Add(new HeaderInfo()
                        {
                            Name = String.IsNullOrEmpty(caption) ? pi.Name : caption,
                            Property = pi,
                            Width = column.ActualWidth,
                            Format = format
                        });
                    }
                }
            }

            // The first pass only counts so the array can be sized before filling; its row test
            // must stay identical to the one in the second pass, or i would run past or fall short
            // of the array.
            int count = 0;
            foreach (var item in view)
            {
                // The new-item placeholder row of an editable grid is never exported.
                if (item != CollectionView.NewItemPlaceholder)
                {
                    // With selectedOnly, only rows in the FilterGrid's selection are kept; a null
                    // SelectedItems keeps every row.
                    if (!selectedOnly || filterGrid.SelectedItems == null || filterGrid.SelectedItems.Contains(item))
                        count++;
                }
            }
            data = new object[count, headerInfos.Count];

            // Daten holen
            int i = 0;
            foreach (var item in view)
            {
                if (item != CollectionView.NewItemPlaceholder)
                {
                    if (!selectedOnly || filterGrid.SelectedItems == null || filterGrid.SelectedItems.Contains(item))
                    {
                        for (int j = 0; j < headerInfos.Count; j++)
                        {
                            // A getter that throws gives a null cell instead of aborting the
                            // snapshot, and that cell prints and exports as empty.
                            try
                            {
                                data[i, j] = headerInfos[j].Property.GetValue(item, null);
                            }
                            catch (Exception)
                            {
                                data[i, j] = null;
                            }
                        }
                        // i grows only for kept rows, staying in step with count from the first
                        // pass.
                        i++;
                    }
                }
            }
        }

        /// <summary>
        /// Gibt die Schriftgröße an
        /// </summary>
        public double FontSize
        {
            get { return this.fontSize; }
            set { this.fontSize = value; }
        }

        /// <summary>
        /// Gibt die Schriftart an
        /// </summary>
        public FontFamily FontFamily
        {
            get { return this.fontFamily; }
            set { this.fontFamily = value; }
        }

        /// <summary>
        /// Enthält die Informationen zu den gesichtbaren Spalten.
        /// </summary>
        internal List<HeaderInfo> HeaderInfos
        {
            get
            {
                return this.headerInfos;
            }
        }

        /// <summary>
        /// Enthält die exportierten Daten
        /// </summary>
        public Object[,] Data
        {
            get { return this.data; }
        }


        public void Print()
        {
            // Druckdialog anzeigen
            var printDialog = new System.Windows.Controls.PrintDialog();
            // The dialog starts from the default printer's queue and default ticket, preset to
            // landscape; the user may change both before confirming.
            printDialog.PrintQueue = LocalPrintServer.GetDefaultPrintQueue();
            printDialog.PrintTicket = printDialog.PrintQueue.DefaultPrintTicket;
            printDialog.PrintTicket.PageOrientation = PageOrientation.Landscape;
            if (printDialog.ShowDialog() != true)
                return;

            // Inhalt generieren
            FlowDocument doc = new FlowDocument();
            // int.MaxValue keeps the document in a single column until the printable width is
            // known and set further down.
            doc.ColumnWidth = int.MaxValue;
            doc.IsColumnWidthFlexible = true;
            doc.PagePadding = new Thickness(50);

            // Druckdokument erstellen
            var table = new System.Windows.Documents.Table();
            table.CellSpacing = 0;
            table.BorderBrush = Brushes.Gray;
            table.BorderThickness = new Thickness(0.5);

            // Überschrift
            if (this.filterGrid != null && !String.IsNullOrEmpty(filterGrid.PrintDocumentCaption))
            {
                Paragraph p = new Paragraph();
                p.FontSize = this.FontSize;
                p.FontFamily = this.FontFamily;
                p.Inlines.Add(new Bold(new Run(filterGrid.PrintDocumentCaption)));
                doc.Blocks.Add(p);
            }

            // Table zum Dokument
            doc.Blocks.Add(table);

            // Spalten generieren
            this.HeaderInfos.ForEach(header =>
            {
                // Printed column widths are the grid's on-screen ActualWidth values, in
                // device-independent units.
                table.Columns.Add(new TableColumn() { Width = new GridLength(header.Width) });
            });

            // Spalten-Header generieren
            TableRowGroup group = new TableRowGroup();
            // The header row sits in its own row group ahead of the data group.
            TableRow headerRow = new TableRow();
            group.Rows.Add(headerRow);
            table.RowGroups.Add(group);
            headerRow.FontWeight = FontWeights.Bold;
            this.HeaderInfos.ForEach(h => headerRow.Cells.Add(GetCell(h.Name)));

            TableRowGroup tableGroup = new TableRowGroup();
            table.RowGroups.Add(tableGroup);
            // GetUpperBound gives -1 for an empty dimension, so a snapshot with no rows or no
            // columns skips these loops and prints just the header row.
            for (int i = 0; i <= this.Data.GetUpperBound(0); i++)
            {
                TableRow row = new TableRow();
                tableGroup.Rows.Add(row);
                for (int j = 0; j <= this.Data.GetUpperBound(1); j++)
                {
                    if (this.Data[i, j] == null)
                        row.Cells.Add(GetCell(string.Empty));
                    else
                    {
                        if (String.IsNullOrEmpty(this.headerInfos[j].Format))
                            row.Cells.Add(GetCell(this.Data[i, j].ToString()));
                        else
                        {
                            // A plain StringFormat is wrapped into a composite format, e.g. "N2"
                            // becomes "{0:N2}"; one that is composite already, such as "{0:N2} €",
                            // is used as it is.
                            string format = this.headerInfos[j].Format.Contains("{") ? this.headerInfos[j].Format : "{0:" + this.headerInfos[j].Format + "}";
                            // String.Format uses the current culture, so N2 of 1234.5 gives
                            // 1,234.50 or 1.234,50 depending on the thread's culture.
                            string value = String.Format(format, this.Data[i, j]);
                            row.Cells.Add(GetCell(value));
                        }
                    }
                }
            }

            // Dokument anpassen
            doc.PageHeight = printDialog.PrintableAreaHeight;
            doc.PageWidth = printDialog.PrintableAreaWidth;
            doc.PagePadding = new Thickness(50);
            doc.ColumnGap = 0;
            doc.ColumnWidth = printDialog.PrintableAreaWidth;
            // auf Printer schicken
            IDocumentPaginatorSource idocument = doc;
            printDialog.PrintDocument(idocument.DocumentPaginator, type.ToString());
        }

        private TableCell GetCell(string value)
        {
            Paragraph p = new Paragraph(new Run(value));
            p.FontSize = this.FontSize;
            p.FontFamily = this.FontFamily;
            return new TableCell(p)
            {
                Padding = new Thickness(4, 1, 4, 1),
                BorderBrush = Brushes.Gray,
                BorderThickness = new Thickness(0.5)
            };
        }

        /// <summary>
        /// Returns the chosen file path, or an empty string when either dialog is cancelled. A
        /// known code page with a non-null unicode flag skips the options window; otherwise the
        /// window opens pre-filled with whichever of the two was usable.
        /// </summary>
        public string ExportCsv(int? codePage, bool? unicode)
        {
            // Dialog zur Dateiauswahl
            SaveFileDialog saveDialog = new SaveFileDialog();
            saveDialog.Filter = "CSV-Datei|*.csv|Alle Dateien|*.*";
            saveDialog.Title = "CSV-Datei speichern unter...";

            if (saveDialog.ShowDialog() != true)
                return String.Empty;

            // Lookup of the encodings this runtime lists, keyed by code page; a codePage missing
            // from it counts as not given.
            var encodings = Encoding.GetEncodings().ToDictionary(e => e.CodePage);
            if (unicode == null || codePage == null || !encodings.ContainsKey(codePage.Value))
            {
                var window = new Gradient.Windows.Controls.DataGrids.CsvExportWindow();
                if (codePage != null && encodings.ContainsKey(codePage.Value))
                {
                    window.ViewModel.EncodingInfo = Encoding.GetEncodings().Where(e => e.CodePage == codePage.Value).FirstOrDefault();
                }
                if (unicode != null)
                {
                    window.ViewModel.Unicode = unicode.Value;
                }
                if (window.ShowDialog() != true)
                    return String.Empty;
                codePage = window.ViewModel.EncodingInfo.CodePage;
                unicode = window.ViewModel.Unicode;
            }
            var encoding = encodings[codePage.Value].GetEncoding();

            // File.Create overwrites an existing file of that name.
            using (FileStream stream = File.Create(saveDialog.FileName))
            {
                // UTF8-BOM
                if (unicode == true)
                {
                    var preamble = Encoding.UTF8.GetPreamble();
                    stream.Write(preamble, 0, preamble.Length);
                }

                // Kopfzeile schreiben
                StringBuilder builder = new StringBuilder();
                // Every field, header or value, ends with a semicolon, so a three-column line
                // reads like "a;b;c;".
                this.HeaderInfos.ForEach(headerInfo =>
                {
                    // Fields are not quoted, so semicolons inside text become commas and line
                    // breaks become spaces to keep one record per line.
                    builder.AppendFormat("{0};", CleanUpHeaderName(headerInfo.Name).Replace(';', ',').Replace('\r', ' '));
                });

                // Spaltenwerte schreiben
                for (int i = 0; i <= this.Data.GetUpperBound(0); i++)
                {
                    // The newline is written before each data row, so the file ends without a
                    // trailing newline.
                    builder.Append(Environment.NewLine);
                    for (int j = 0; j <= this.Data.GetUpperBound(1); j++)
                    {
                        if (this.Data[i, j] == null)
                        {
                            builder.Append(';');
                        }
                        else
                        {
                            var v = this.Data[i, j];
                            // Values whose runtime type is DateTime use the grid's
                            // DateExportFormat when one is set; every other value uses ToString in
                            // the current culture.
                            var dt = (v.GetType() == typeof(DateTime)) ? (DateTime?)(DateTime)v :
                                (v.GetType() == typeof(DateTime?) ? ((DateTime?)v != null ? new DateTime?(((DateTime?)v).Value) : null) : null);
                            var text = dt.HasValue && this.filterGrid != null && !String.IsNullOrEmpty(filterGrid.DateExportFormat) ? dt.Value.ToString(filterGrid.DateExportFormat) : v.ToString();
                            text = ApplyIgnoreStrings(text);
                            builder.AppendFormat("{0};", text.Replace(';', ',').Replace('\n', ' ').Replace('\r', ' '));
                        }
                    }
                }

                // in die Datei schreiben
                byte[] bytes = encoding.GetBytes(builder.ToString());
                stream.Write(bytes, 0, bytes.Length);
            }
            MessageBox.Show("CSV Export abgeschlossen");
            return saveDialog.FileName;
        }
        string CleanUpHeaderName(string name)
        {
            if (String.IsNullOrEmpty(name))
                return String.Empty;
            // Header line breaks become spaces, and the first replace keeps a space before a break
            // from giving two spaces, e.g. "Net \nPrice" becomes "Net Price".
            name = name.Replace(" \n", "\n");
            name = name.Replace("\n", " ");

            name = ApplyIgnoreStrings(name);
            return name;
        }

        /// <summary>
        /// Each entry of IgnoreExportStrings is replaced by a space in list order, so an earlier
        /// replacement can change what later entries match.
        /// </summary>
        string ApplyIgnoreStrings(string text)
        {
            if (filterGrid == null || filterGrid.IgnoreExportStrings == null)
                return text;
            foreach (var part in filterGrid.IgnoreExportStrings)
            {
                text = text.Replace(part, " ");
            }
            return text;
        }
    }
}
