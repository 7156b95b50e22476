/*
 * Holds application-wide state behind one shared instance: the loaded program settings, the
 * connected detector, the selected event log, the fallback isotope list and a set of fixed
 * spectrum constants. Settings and event logs pass through it to the XML and database managers it
 * takes at construction, and in-memory settings are replaced only after a save reports success.
 * Views talk to each other through its events, which are raised by setting SelectedEventLog and by
 * the small raiser methods. CreateObjectDocument must run before GetInstance, which otherwise
 * returns null, and CopyEventDB also reads the shared instance. It also reorders WPF resource
 * dictionaries for language and palette, and copies database files for sending.
 */
using HHNew.Database;
using HHNew.Database.Model;
using HHNew.Device;
using RendaLin.API;
using RendaLin.Object;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Windows;
using static HHNew.Enum.NcEnumList;

namespace HHNew
{ 
    public class Document
    {
        /// <summary>
        /// Null until CreateObjectDocument runs; a second call replaces it with a fresh object,
        /// dropping any settings and selection held by the old one.
        /// </summary>
        private static Document instance = null;
        /// <summary>
        /// Both managers are fetched once when the single instance is built and are reused by every
        /// load and save below.
        /// </summary>
        private HHNew.Database.XMLManager XmlMgr = HHNew.Database.XMLManager.GetInstance();
        private HHNew.Database.DBManager DBMgr = HHNew.Database.DBManager.GetInstance();

        public bool IsBkgSubstraction = false;
        /// <summary>
        /// Sizes named as channel counts. This one is readonly, while the next two and GainC are
        /// plain public fields that other code can reassign.
        /// </summary>
        public readonly Int32 CHANNELSIZE_3MeV = 1024;
        public Int32 CHANNELSIZE_100KeV = 68;
        public Int32 CHANNELSIZE_100KeV_QCC = 69;
        public Int32 GainC = 10;
        //Speed of Analyze (NuDAF.n3d)
        public readonly Int32 LIMIT_CPS_GAIN = 1000;
        public readonly Int32 GAIN_THRESHOLD_CNT = 200;
        public readonly Int32 mGain_restTime_under1 = 150;
        public readonly Int32 mGain_restTime_under2 = 60;
        public readonly Int32 mGain_restTime_over2 = 10;
        /// <summary>
        /// Reference gamma energies in keV: 662 for Cs-137 and 1461 for K-40.
        /// </summary>
        public readonly Int32 Cs137En = 662;
        public readonly Int32 K40En = 1461;

        public double RatioConv = 1.00;
        private string _lastEventPath = "";
        protected ConnectStatusEnum _CnntStatus = ConnectStatusEnum.DISCONNECT;
        private HWDetector _mDetector = new HWDetector(); //Criterion
        private ObservableCollection<Isotope> _Isotopes = new ObservableCollection<Isotope>(); //mech Header에서 Isotope id에 해당되는 정보가 없는 경우 사용함.

        /// <summary>
        /// Private, so CreateObjectDocument is the only way to get an object.
        /// </summary>
        private Document()
        {

        }
        public static void CreateObjectDocument()
        {
            instance = new Document();
        }
        public static Document GetInstance()
        {
            return instance;
        }
        /// <summary>
        /// Folder of the last loaded event; CopyEventDB reads the event database file from this
        /// folder.
        /// </summary>
        public string LastLoadedEventPath
        {
            get 
            { 
                return _lastEventPath;
            }
            set 
            {
                _lastEventPath = value;
            }
        }
        public string SelectedTimezone
        {
            get;set;
        }
        public ConnectStatusEnum ConnStatus
        {
            get { return _CnntStatus; }
            set { _CnntStatus = value; }
        }
        public ProgramSetting SystemSetting
        {
            get;
            set;
        }
        public HWDetector mDetector // get detector config
        {
            get { return _mDetector; }
            set { _mDetector = value; }
        }
        private EventLog _SelectedEventLog;
        public EventLog SelectedEventLog
        {
            get { return _SelectedEventLog; }
            // The field is assigned before the event fires, so handlers reading SelectedEventLog
            // see the new log. Assigning null clears the selection without notifying anyone. The
            // event is invoked directly, so a handler must be attached before a non-null value is
            // set.
            set
            {
                _SelectedEventLog = value;
                //Selected Event Changed Event 발동.
                if(_SelectedEventLog != null)
                    SelectedEventChanged.Invoke(value, new EventArgs());
            }
        }
        #region EventHandler
        //Call Schedule Window With selected Event info 
        public event EventHandler SelectedEventChanged;
        //Receive Calibration Value From Chart.
        public event EventHandler ReceiveCalibrationValue;
        //Receive Bkg Value From Chart.
        public event EventHandler ReceiveBackgroundValue;
        public event EventHandler LoadSettingEvent;
        /// <summary>
        /// Sender is null. As with the other raisers here, the event is called directly and needs a
        /// subscriber.
        /// </summary>
        public void LoadSettingEventExcute()
        {
            LoadSettingEvent(null, new EventArgs());
        }

        public event EventHandler CallColoringROIEvent;
        public event EventHandler CallColoringROIEventChangeQCC; // QCC 체크박스 값이 바뀜
        /// <summary>
        /// The result list travels as the event sender rather than in the EventArgs, so handlers
        /// must cast sender back to List&lt;Isotope&gt;.
        /// </summary>
        public void ColoringROI(List<Isotope> ResultEnergy)
        {
            CallColoringROIEvent(ResultEnergy, new EventArgs());
        }
        #endregion

        #region Accessor
        public ObservableCollection<Isotope> Isotopes
        {
            get { return _Isotopes; }
            set { _Isotopes = value; }
        }

        #endregion
        #region Property Changed Events
        #endregion
        #region "DB Access"
        /// <summary>
        /// Passes the path straight to the database manager; nothing is cached here.
        /// </summary>
        public ObservableCollection<EventLogData> loadEventDBList(string path)
        {
            return DBMgr.loadEventDBList(path);
        }
        #endregion
        #region "File Access"
        //Xml From db.
        public ProgramSetting loadSystemDataFromXml()
        {
            // Caches the result so that getSystemData and SetSystemSettingInfo work on the same
            // object that was returned.
            SystemSetting = XmlMgr.loadSystemDataXml();
            return SystemSetting;
        }
        public bool updateProgramSetting(ProgramSetting data)//프로그램 설정 변경시 호출
        {
            var saved = XmlMgr.updateSystemDataXML(data);
            // Memory is replaced only when the write succeeded, so a failed save leaves the
            // previous settings in place.
            if(saved)
                SystemSetting = data;
            return saved;
        }
        // Recalibration값 저장 하면서 메모리에도 저장
        public bool saveRecalibration(RecalibrationSetting Data)
        {
            // A failed write is attempted a second time. On success only the crystal and library
            // values are copied into the loaded settings; the other recalibration fields stay as
            // they were in memory.
            if (XmlMgr.updateSystemDataXML(Data) || XmlMgr.updateSystemDataXML(Data))
            {
                SetSystemSettingInfo(Data);
                return true;
            }
            return false;
        }
        // Recalibration의 Information 저장
        public void SetSystemSettingInfo(RecalibrationSetting Data)
        {
            // Requires SystemSetting and its RecalibrationSettingInfo to be loaded already, for
            // example by loadSystemDataFromXml; otherwise this throws.
            SystemSetting.RecalibrationSettingInfo.Crystal = Data.Crystal;
            SystemSetting.RecalibrationSettingInfo.Library = Data.Library;
        }
        public ProgramSetting getSystemData()
        {
            return SystemSetting;
        }
        public EventLog loadEventXML(string path)
        {
            return XmlMgr.loadEventLogXML(path);
        }
        public bool saveEventXML(EventLog data, string path)
        {
            return XmlMgr.saveEventLogXML(data, path);
        }
        /// <summary>
        /// Packs every log into one zip file. Each log becomes an entry named from its Event_ID and
        /// timestamp: event 7 gives Event7_, then the time as year-month-day-hour-minute-second
        /// joined by dashes, then .xml.
        /// </summary>
        public bool saveEventXML(List<EventLog> data, string path)
        {
            using (var ms = new MemoryStream())
            {
                // leaveOpen is true so the memory stream survives the archive's disposal. The
                // archive must be disposed first because disposal writes the zip directory, which
                // is why the copy happens after this block.
                using (var archive = new ZipArchive(ms, ZipArchiveMode.Create, true))
                {
                    data.ForEach((t) => {
                        using (var entryStream = archive.CreateEntry(String.Format("Event{0}_{1}.xml",t.EventInfo.Event_ID,t.EventInfo.DateTime.ToString("yyyy-MM-dd-HH-mm-ss"))).Open())
                        using (var streamWriter = new StreamWriter(entryStream))
                        {
                            streamWriter.Write(XmlMgr.getXMLContent(t));
                        }
                    });
                }

                // FileMode.Create overwrites an existing file. Seeking back to the start is needed
                // because writing left the position at the end, and CopyTo reads from the current
                // position.
                using (var fileStream = new FileStream(path, FileMode.Create))
                {
                    ms.Seek(0, SeekOrigin.Begin);
                    ms.CopyTo(fileStream);
                }
            }
            // Every completed path returns true; a failing write throws to the caller instead. An
            // empty list still yields a valid empty archive.
            return true;
        }
        #endregion
        
        public void SelectLanguage(string culture)
        {
            //만약 resourceDictionary 프로파일을 추가하고 싶으시다면 xaml을 추가하고 아래처럼 코드를 추가하시면 됩니다.
            //프로파일 추가는 namespace ResourceDictionaryProfile처럼 App리소스의 색인만 추가하시면 됩니다.

            List<ResourceDictionary> dictionaryList = new List<ResourceDictionary>();
            foreach (ResourceDictionary dictionary in Application.Current.Resources.MergedDictionaries)
            {
                dictionaryList.Add(dictionary);
            }
            string requestedCulture = string.Format(@"Resources/StringResourceDictionary.{0}.xaml", culture);
            // Matches on the exact relative source string, so a dictionary merged under a
            // different spelling of the path is not found.
            var resourceDictionary = dictionaryList.FirstOrDefault(d => d.Source.OriginalString == requestedCulture);

            // An unknown culture falls back to the en-US dictionary.
            if (resourceDictionary == null)
            {
                requestedCulture = @"Resources/StringResourceDictionary.en-US.xaml";
                resourceDictionary = dictionaryList.FirstOrDefault(d => d.Source.OriginalString == requestedCulture);
            }

            if (resourceDictionary != null)
            {
                // Removing and re-adding moves the dictionary to the end of the merged list, where
                // WPF gives its keys precedence over earlier dictionaries. Only an already merged
                // dictionary is moved; none is loaded.
                Application.Current.Resources.MergedDictionaries.Remove(resourceDictionary);
                Application.Current.Resources.MergedDictionaries.Add(resourceDictionary);
            }

            // Runs even when the fallback dictionary was used. A name CultureInfo does not know
            // throws here, after the dictionaries have already been reordered.
            Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(culture);
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture);
        }
        public void SelectTheme(string culture)
        {
            string notSelectedPalette = "";
            // Only two palettes are handled: anything other than "Telsato" is treated as the other
            // one.
            if (culture.Equals("Telsato"))
            {
                notSelectedPalette = "GARNOTIX";
            }
            else
            {
                notSelectedPalette = "Telsato";
            }

            // Keeps every merged dictionary whose source path does not contain the other palette's
            // name as a case-sensitive substring, in its original order. Nothing is loaded, so the
            // chosen palette's dictionaries must already be merged.
            List<ResourceDictionary> newResource = new List<ResourceDictionary>();
            foreach (ResourceDictionary dictionary in Application.Current.Resources.MergedDictionaries)
            {
                if (!dictionary.Source.OriginalString.Contains(notSelectedPalette))
                {
                    newResource.Add(dictionary);
                }
            }
            // The kept dictionaries are re-added after Clear in the same order, so the precedence
            // among them is unchanged.
            Application.Current.Resources.MergedDictionaries.Clear();
            foreach (ResourceDictionary dictionary in newResource)
            {
                Application.Current.Resources.MergedDictionaries.Add(dictionary);
            }
        }

        public void CallReceiveBackgroundValueEvent()
        {
            // Sender is the boxed value true; handlers get no other data.
            ReceiveBackgroundValue(true, new EventArgs());
        }

        /// <summary>
        /// Copies the database file for the given type to target.sql in the application's Database
        /// folder, overwriting it, so a sender always reads one fixed name. Any other type leaves
        /// no file name, the copy throws, and false comes back; every exception becomes false.
        /// </summary>
        public bool CopySendDB(Enum.PacketFileTypeEnum dbType)
        {
            try
            {
                string sendOriginFileName = "target.sql";
                //target.sql 로 바꿔서 송신해야함
                string storageDBName = "";
                // BaseDirectory is joined without a separator, so it must end with a path
                // separator for this to name the Database folder.
                string StoragePath = AppDomain.CurrentDomain.BaseDirectory + @"Database";
                //원본 파일 경로에 DB 이름 붙이기.
                if (dbType == Enum.PacketFileTypeEnum.SettingDB)
                {
                    storageDBName = "setup.sql";
                }
                else if (dbType == Enum.PacketFileTypeEnum.LibraryDB)
                {
                    storageDBName = "SwLibrary.sql";
                }
                else if (dbType == Enum.PacketFileTypeEnum.EventDB)
                {
                    storageDBName = "hh300.sql";
                }

                string sourcePath = System.IO.Path.Combine(StoragePath, storageDBName);

                string targetPath = System.IO.Path.Combine(StoragePath, sendOriginFileName);

                ///복사 할 경로에 파일 복사
                System.IO.File.Copy(sourcePath, targetPath, true);

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Copies setup.sql from the Database folder into the given folder, overwriting a file of
        /// that name. Any failure, such as a missing target folder, returns false.
        /// </summary>
        public bool CopySendDBtoUSB(string usbSavePath)
        {
            try
            {
                string fileName = "setup.sql";
                string sourcePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory + @"Database", fileName);

                string targetPath = System.IO.Path.Combine(usbSavePath, fileName);

                System.IO.File.Copy(sourcePath, targetPath, true);

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Copies hh300.sql from the folder in LastLoadedEventPath into the application's Database
        /// folder, overwriting the copy there. The path is read through GetInstance, which is this
        /// object when it is the shared instance.
        /// </summary>
        public bool CopyEventDB()
        {
            try
            {
                string sendOriginFileName = "hh300.sql";
                string readFileName = "hh300.sql";
                string readDBPath = AppDomain.CurrentDomain.BaseDirectory + @"Database";
                string readDBName = System.IO.Path.Combine(Document.GetInstance().LastLoadedEventPath + "\\", readFileName);

                string storageDB = System.IO.Path.Combine(readDBPath, sendOriginFileName);

                ///복사 할 경로에 파일 복사
                System.IO.File.Copy(readDBName, storageDB, true);

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void FileToByte(string path)
        {
        }
    }
}
