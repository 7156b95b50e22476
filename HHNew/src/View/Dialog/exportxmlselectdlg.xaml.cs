/*
 * Shows event logs as checkable rows and exports the checked ones to a file the user picks. The
 * parameterless constructor reads an index and a data path from text files beside the executable,
 * then loads either one event from an XML file or a list from the event database. The other
 * constructor and setEventList take a list from the caller. The radio and check-all handlers
 * rewrite each item's IsChecked, and the OK handler hands the checked logs to the shared Document
 * for saving.
 */
using HHNew.Database.Model;
using ExportXML.Properties;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

namespace HHNew.View.Dialog
{
    /// <summary>
    /// ExportXmlSelectDlg.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ExportXmlSelectDlg : Window
    {
        /// <summary>
        /// Holds every event shown. The handlers walk either this list or the list view's Items,
        /// which hold the same objects.
        /// </summary>
        List<EventLogData> EventList = new List<EventLogData>();
        /// <summary>
        /// Index used in single-selection mode: the single-select radio restores the check to only
        /// this row.
        /// </summary>
        private int SelectedSingleEventIndex = 0;
        public ExportXmlSelectDlg()
        {
            InitializeComponent();
            this.Icon = Helper.Processor.Helper.ToImageSource(ExportXML.Properties.Resources.IDR_MAINFRAME);

            // A missing or non-numeric CurrentIndex.txt is reported by the message box below.
            int SelectedEventIndex = 0;
            try
            {
                // Both files are read from the running executable's folder, taken from the first
                // command-line argument. If the index text is not a number, int.Parse throws and
                // control goes to the catch.
                SelectedEventIndex = int.Parse(File.ReadAllText(Path.GetDirectoryName(System.Environment.GetCommandLineArgs()[0]) + @"\CurrentIndex.txt"));
                String CurrentDBPath = File.ReadAllText(Path.GetDirectoryName(System.Environment.GetCommandLineArgs()[0]) + @"\CurrentDBPath.txt");
                // A path ending in .xml is one exported event, wrapped as item 1. Any other path
                // is treated as a folder that holds EventDB.sql.
                if (CurrentDBPath.EndsWith(".xml"))
                {
                    if (Document.GetInstance() == null)
                        Document.CreateObjectDocument();

                    EventLog log = Document.GetInstance().loadEventXML(CurrentDBPath);
                    EventLogData NewEventLog = new EventLogData(1, log);
                    EventList.Add(NewEventLog);
                    EventList_lv.Items.Clear();
                    for (int i = 0; i < EventList.Count; i++)
                    {
                        EventList[i].IsChecked = false;
                        if (i == SelectedEventIndex)
                            EventList[i].IsChecked = true;
                        EventList_lv.Items.Add(EventList[i]);
                    }
                }   
                else
                    CurrentDBPath = CurrentDBPath + @"\EventDB.sql";

                // After a successful XML load the list already holds one item, so this branch runs
                // only for the database path. Only this branch updates SelectedSingleEventIndex.
                if(EventList == null || EventList.Count == 0)
                {
                    if (Document.GetInstance() == null)
                        Document.CreateObjectDocument();
                    EventList = Document.GetInstance().loadEventDBList(CurrentDBPath).ToList();
                    EventList_lv.Items.Clear();
                    for (int i = 0; i < EventList.Count; i++)
                    {
                        EventList[i].IsChecked = false;
                        if (i == SelectedEventIndex)
                            EventList[i].IsChecked = true;
                        EventList_lv.Items.Add(EventList[i]);
                    }
                    SelectedSingleEventIndex = SelectedEventIndex;
                }
            }
            catch(Exception e)
            {
                // On any failure the dialog stays open with whatever rows were added before the
                // exception.
                System.Windows.MessageBox.Show(e.Message + " : " + e.StackTrace);
            }
        }

        public ExportXmlSelectDlg(List<EventLogData> EventList, int SelectedEventIndex)
        {
            InitializeComponent();

            // An empty or null list falls back to the sample database's events.
            if (EventList == null || EventList.Count == 0)
            {
                if (Document.GetInstance() == null)
                    Document.CreateObjectDocument();
                // The null-conditional and the fallback turn a null result from the loader into an
                // empty list, so the loop below is skipped instead of failing.
                EventList = Document.GetInstance().loadEventDBList(@"D:\DevUser\Analyzer\Debug\Data\Sample\EventDB.sql")?.ToList() ?? new List<EventLogData>();
            }

            this.EventList = EventList;

            EventList_lv.Items.Clear();
            for (int i = 0; i < EventList.Count; i++)
            {
                EventList[i].IsChecked = false;
                if (i == SelectedEventIndex)
                    EventList[i].IsChecked = true;
                EventList_lv.Items.Add(EventList[i]);
            }
            SelectedSingleEventIndex = SelectedEventIndex;
        }
        /// <summary>
        /// Unlike the constructors, this does not clear existing IsChecked flags first. Rows that
        /// are already checked stay checked alongside the row at SelectedEventIndex, and a null
        /// list throws on Count.
        /// </summary>
        public void setEventList(List<EventLogData> EventList, int SelectedEventIndex)
        {
            this.EventList = EventList;
            EventList_lv.Items.Clear();
            for (int i = 0; i < EventList.Count; i++)
            {
                if (i == SelectedEventIndex)
                    EventList[i].IsChecked = true;
                EventList_lv.Items.Add(EventList[i]);
            }
            SelectedSingleEventIndex = SelectedEventIndex;
        }

        private void Radresponder_Select_Single_Checked(object sender, RoutedEventArgs e)
        {
            // Skips the work if this event fires before the list view field is set.
            if (EventList_lv == null)
                return;

            for (int i = 0; i < EventList_lv.Items.Count; i++)
            {
                EventLogData EventItem = (EventLogData)EventList_lv.Items[i];
                if(i == SelectedSingleEventIndex)
                    EventItem.IsChecked = true;
                else
                    EventItem.IsChecked = false;
            }
        }

        private void CanelButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            if (EventList_lv == null)
                return;

            // Only checked rows are exported, collected from the list view in display order.
            List<EventLog> TempEventList = new List<EventLog>();
            
            for (int i = 0; i < EventList_lv.Items.Count; i++)
            {
                EventLogData EventItem = (EventLogData)EventList_lv.Items[i];
                if (EventItem.IsChecked == true)
                    TempEventList.Add(EventItem.EventLogInfo);
            }
            SaveFileDialog Dlg = new SaveFileDialog();
            Dlg.InitialDirectory = @"C:\";
            Dlg.Filter = "zip (*.zip)|*.zip|SPE (*.spe)|*.spe|All files(*.*)|*.*";
            Dlg.DefaultExt = "zip";
            Dlg.AddExtension = true;

             bool bResult = false;
            if (Dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Saving is skipped, and Failure reported, for any name containing .spe or when no
                // row is checked. For example, picking events.spe with three rows checked still
                // gives Failure.
                if (!Dlg.FileName.Contains(".spe") && TempEventList.Count > 0)
                {
                    bResult = Document.GetInstance().saveEventXML(TempEventList, Dlg.FileName);
                }
            }

            if(bResult)
                System.Windows.MessageBox.Show("Complete!", "Result", MessageBoxButton.OK, MessageBoxImage.Information, MessageBoxResult.OK);
            else
                System.Windows.MessageBox.Show("Failure!", "Result", MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK);

            // The dialog closes after every outcome, including a cancelled save dialog, which is
            // reported as Failure.
            this.Close();
        }

        private void checkAll_Checked(object sender, RoutedEventArgs e)
        {
            // ItemsSource is cleared first because WPF does not allow changes to Items while
            // ItemsSource is set.
            EventList_lv.ItemsSource = null;
            EventList_lv.Items.Clear();
            for (int i = 0; i < EventList.Count; i++)
            {
                EventList[i].IsChecked = true;
                EventList_lv.Items.Add(EventList[i]);
            }
        }

        private void checkAll_Unchecked(object sender, RoutedEventArgs e)
        {
            EventList_lv.ItemsSource = null;
            EventList_lv.Items.Clear();
            for (int i = 0; i < EventList.Count; i++)
            {
                EventList[i].IsChecked = false;
                EventList_lv.Items.Add(EventList[i]);
            }
        }
    }
}
