using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using Microsoft.Win32;
using Interface;

namespace Export
{
    /*
     * Writes the checked messages, or the checked search results, to a CSV file that the user picks.
     */
    public class ExportClass
    {
        /// <summary>
        /// The checked messages of the listed contacts: contact, date, text, deleted or not.
        /// </summary>
        public void CsvSms(ListBox listBox, List<StackPanel>[] msg)
        {
            HashSet<string> listed = new HashSet<string>(listBox.Items.OfType<DockPanel>().Select(c => ((TextBlock)c.Children[0]).Text));
            List<string[]> rows = new List<string[]>();
            foreach (List<StackPanel> panels in msg.Where(m => m != null))
            {
                foreach (StackPanel panel in panels)
                {
                    StackPanel borderPanel = (StackPanel)((Border)panel.Children[1]).Child;
                    if (UIinteractionChanges.MessageCheckBox(panel).IsChecked == true && listed.Contains(panel.Tag as string))
                    {
                        rows.Add(new[]
                        {
                            (string)panel.Tag, ((TextBlock)panel.Children[0]).Text, ((TextBlock)borderPanel.Children[2]).Text,
                            ((Border)borderPanel.Children[1]).Background != null ? "Yes" : "No"
                        });
                    }
                }
            }
            Save("messages", new[] { "Contact", "Date", "Message", "Deleted" }, rows);
        }

        /// <summary>
        /// The checked rows of the search results: type, text, contact, date, deleted or not.
        /// </summary>
        public void CsvSearch(ScrollViewer viewer)
        {
            List<string[]> rows = new List<string[]>();
            foreach (StackPanel row in ((StackPanel)viewer.Content).Children)
            {
                if (((CheckBox)row.Children[0]).IsChecked == true)
                {
                    rows.Add(new[]
                    {
                        ((TextBlock)row.Children[2]).Text, ((TextBlock)row.Children[4]).Text, ((TextBlock)row.Children[6]).Text,
                        ((TextBlock)row.Children[8]).Text, ((Border)row.Children[1]).Background != null ? "Yes" : "No"
                    });
                }
            }
            Save("search results", new[] { "Type", "Text", "Contact", "Date", "Deleted" }, rows);
        }

        /// <summary>
        /// Asks where to save and writes the rows; with no rows nothing is asked or written.
        /// </summary>
        private void Save(string what, string[] head, List<string[]> rows)
        {
            if (rows.Count == 0)
            {
                return;
            }
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Title = "Export " + what;
            dialog.FileName = what.Replace(' ', '_') + ".csv";
            dialog.Filter = "CSV files (*.csv)|*.csv";
            if (dialog.ShowDialog() == true)
            {
                File.WriteAllLines(dialog.FileName, new[] { head }.Concat(rows).Select(r => string.Join(",", r.Select(Quote))));
            }
        }

        private static string Quote(string field)
        {
            return "\"" + (field ?? "").Replace("\"", "\"\"") + "\"";
        }
    }
}
