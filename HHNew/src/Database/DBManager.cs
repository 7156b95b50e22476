/*
 * Reads and writes the program's SQLite data: an isotope and crystal library file beside the
 * executable, and detector data files whose path each caller passes in. A single shared DBManager
 * from GetInstance holds the loaded libraries in the static SWLibraryList and CrystalList. Every
 * method that changes a library table rereads it from the file and replaces the cached collection.
 * Event, background, calibration, GPS and monitoring reads each open their own connection, map
 * rows into model objects and return a default or empty result when no row matches. Some methods
 * take a full connection string; others take a bare file path and prepend Data Source= themselves.
 */
using HHNew.Database.Model;
using HHNew.Enum;
using RendaLin.Object;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using Spectrum = HHNew.Database.Model.Spectrum;

namespace HHNew.Database
{
    /// <summary>
    /// No connection stays open between calls; the only state is the static library caches and the
    /// StringMgr helper.
    /// </summary>
    public class DBManager : IDisposable
    {
        #region S: [DBManager CreateObject]

        /// <summary>
        /// The one shared object. It is static so GetInstance can hand the same DBManager, and with
        /// it the cached lists, to every caller.
        /// </summary>
        private static DBManager instance;

        /// <summary>
        /// Always builds a new DBManager. Because the constructor reassigns the static
        /// SWLibraryList and CrystalList to empty collections, calling this after the libraries
        /// were loaded discards them.
        /// </summary>
        public static void CreateObjectDBManager()
        {
            instance = new DBManager();
        }

        /// <summary>
        /// Builds the DBManager on the first call only, so a loaded SWLibraryList or CrystalList
        /// stays for later callers.
        /// </summary>
        public static DBManager GetInstance()
        {
            if (instance == null)
                CreateObjectDBManager();
            return instance;
        }

        /// <summary>
        /// The SQLite Library DB path.
        /// </summary>
        /// <value>The library DB path.</value>
        private string LibraryDBPath
        {
            // Resolved against the application base directory, not the working directory, so the
            // library file must sit in a Database folder next to the executable. The result is a
            // complete connection string ready for SQLiteConnection.
            get
            {
                return @"Data Source=" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Database", "SwLibrary.sql");
            }

        }


        #endregion

        #region S: [DBManager Member Object]
        /// <summary>
        /// Keyed by library name as listed in the IsoLibName table; each value holds that table's
        /// isotopes. Static, so all DBManager objects share it, and reLoadLibraryDB replaces it
        /// wholesale.
        /// </summary>
        public static Dictionary<string, ObservableCollection<Isotope>> SWLibraryList { get; set; } //isotope list   
        /// <summary>
        /// Read by getCrystalList, getCrystalStrList and getCrystalInfoFromList.
        /// getCrystalInfoFromDB returns its list without storing it here.
        /// </summary>
        public static ObservableCollection<CrystalInfo> CrystalList { get; set; }   //crystal list

        #endregion

        #region S: [DBManager Member Variable]

        #region [1.2 member object]
        /// <summary>
        /// Parses ';'-separated spectrum text into double arrays and builds the peak strings that
        /// UpdatePeakList writes.
        /// </summary>
        Helper.Processor.StringProcessor StringMgr = new Helper.Processor.StringProcessor();
        #endregion

        #endregion

        #region [DBManager Constructor] 
        /// <summary>
        /// Private, so instances come only through CreateObjectDBManager. It resets the shared
        /// static lists to empty ones.
        /// </summary>
        private DBManager()
        {
            #region [0.0 library list 변수 선언]
            SWLibraryList = new Dictionary<string, ObservableCollection<Isotope>>();
            CrystalList = new ObservableCollection<CrystalInfo>();
            #endregion
        }


        #endregion

        #region Load Database

        #region -[DBManager 배경값 ]
        /// <summary>
        /// Loads the background.bg파일에 있는 test.sql을 읽기위해 
        /// </summary>
        /// <param name="path">DB file path.</param>
        /// <returns>배경값</returns>
        public BackgroundInfo LoadBackground(string path)
        {
            // Takes the newest row by background_date, compared as text. The limit keeps at most
            // one row, so the loop below runs zero or one time.
            string strQuery = string.Format("select * from background order by background_date desc limit 1;");
            // Built before the query, so an empty background table still returns this object.
            BackgroundInfo _BackgroundInfo = new BackgroundInfo(Document.GetInstance().CHANNELSIZE_3MeV);
            // path must already be a full connection string; unlike ResetEventDB, this method does
            // not add Data Source=.
            using (SQLiteConnection conn = new SQLiteConnection(path))
            {
                conn.Open();
                SQLiteCommand command = new SQLiteCommand(strQuery, conn);
                SQLiteDataReader _SQLiteDataReader = command.ExecuteReader();
                while (_SQLiteDataReader.Read())
                {
                    _SQLiteDataReader["spectrum"].ToString();
                    // The spectrum column holds channel values joined by ';'. CHANNELSIZE_3MeV is
                    // passed to the parser as the expected length.
                    _BackgroundInfo.Channel = StringMgr.StringToDoubleArrBySplit(_SQLiteDataReader["spectrum"].ToString(), ';', Document.GetInstance().CHANNELSIZE_3MeV);
                    // Both times are parsed with the current culture, and LiveTime is filled from
                    // the realAcqTime column. An empty or non-numeric value throws out of the
                    // method.
                    _BackgroundInfo.AcqTime = double.Parse(_SQLiteDataReader["acqTime"].ToString());
                    _BackgroundInfo.LiveTime = double.Parse(_SQLiteDataReader["realAcqTime"].ToString());
                    _BackgroundInfo.Date = Convert.ToDateTime(_SQLiteDataReader["background_date"].ToString());
                }
            }
            return _BackgroundInfo;
        }

        /// <summary>
        /// Loads the background by date 날짜별로 배경값을 읽어옴(이벤트 배경값 읽어오기)
        /// </summary>
        /// <param name="path">DB file path.</param>
        /// <param name="date">날짜(고유값)</param>
        /// <returns>배경값</returns>
        public BackgroundInfo LoadEventBackground(string path, string date)
        {
            // LIKE without a wildcard matches the whole stored date text, ignoring ASCII case. A
            // caller may put % or _ in date to widen it. If several rows match, the values of the
            // last one read are returned.
            string strQuery = "select * from background where background_date like @date";
            BackgroundInfo _BackgroundInfo = new BackgroundInfo(Document.GetInstance().CHANNELSIZE_3MeV);

            using (SQLiteConnection conn = new SQLiteConnection(path))
            {
                conn.Open();
                SQLiteCommand command = new SQLiteCommand(strQuery, conn);
                command.Parameters.AddWithValue("@date", date);
                SQLiteDataReader _SQLiteDataReader = command.ExecuteReader();
                while (_SQLiteDataReader.Read())
                {
                    _BackgroundInfo.Channel = StringMgr.StringToDoubleArrBySplit(_SQLiteDataReader["spectrum"].ToString(), ';', Document.GetInstance().CHANNELSIZE_3MeV);
                    _BackgroundInfo.AcqTime = double.Parse(_SQLiteDataReader["acqTime"].ToString());
                    _BackgroundInfo.LiveTime = double.Parse(_SQLiteDataReader["realAcqTime"].ToString());
                    _BackgroundInfo.Date = Convert.ToDateTime(_SQLiteDataReader["background_date"].ToString());
                }
            }

            return _BackgroundInfo;
        }
        #endregion

        #region -[DBManager 보정값 ]
        /// <summary>
        /// Loads the we will get a calibration info from DB.hh300.sql에 보정값
        /// </summary>
        /// <param name="path">DB file path.</param>
        /// <returns>DB에 있는 보정값 </returns>
        public CalibrationInfo LoadCalibration(string path)
        {
            // Returned as built when no calibration row exists.
            CalibrationInfo returnValue = new CalibrationInfo();

            // Picks the newest calibration by comparing calibration_date as text. saveCalibration
            // writes ISO 8601 round-trip text, and for that text this order follows time when all
            // rows share one offset.
            string strQuery = string.Format("select * from calibration order by calibration_date desc limit 1;");

            using (SQLiteConnection conn = new SQLiteConnection(path))
            {
                conn.Open();

                SQLiteCommand command = new SQLiteCommand(strQuery, conn);
                SQLiteDataReader _SQLiteDataReader = command.ExecuteReader();

                while (_SQLiteDataReader.Read())
                {
                    // Each field is parsed from its text form. DateTime.Parse and double.Parse
                    // throw on malformed or empty values, which ends the load.
                    returnValue.Date = DateTime.Parse(_SQLiteDataReader["calibration_date"].ToString());
                    returnValue.aValue = double.Parse(_SQLiteDataReader["aValue"].ToString());
                    returnValue.bValue = double.Parse(_SQLiteDataReader["bValue"].ToString());
                    returnValue.cValue = double.Parse(_SQLiteDataReader["cValue"].ToString());
                }
            }

            return returnValue;
        }

        /// <summary>
        /// DB를 지움     
        /// </summary>
        public void ResetEventDB(string path)
        {
            // Here path is a bare file path and is turned into a connection string.
            path = @"Data Source=" + path;

            // Every event row and every normal row is deleted.
            string strQueryEvent = string.Format("delete from event;");
            string strQueryIdent = string.Format("delete from normal;");
            // Keeps only the newest calibration, the one LoadCalibration would return, and removes
            // all older rows; the background query does the same for background rows. Rows sharing
            // the newest date all survive, because the filter compares by date.
            string strQueryCalib = string.Format("delete from calibration where not calibration_date in (select calibration_date from calibration order by calibration_date desc limit 1);");
            string strQueryBg = string.Format("delete from background where not background_date in (select background_date from background order by background_date desc limit 1);");

            using (SQLiteConnection conn = new SQLiteConnection(path))
            {
                conn.Open();

                // The four deletes run as separate statements with no transaction. If a later one
                // fails, the earlier deletes stay applied. Each command is disposed so no
                // statement keeps the file open.
                using (SQLiteCommand command = new SQLiteCommand(strQueryEvent, conn)) command.ExecuteNonQuery();
                using (SQLiteCommand command = new SQLiteCommand(strQueryIdent, conn)) command.ExecuteNonQuery();
                using (SQLiteCommand command = new SQLiteCommand(strQueryCalib, conn)) command.ExecuteNonQuery();
                using (SQLiteCommand command = new SQLiteCommand(strQueryBg, conn)) command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Loads the event calibration by date.날짜별로 보정값을 읽어옴(이벤트 보정값 읽어오기)
        /// </summary>
        /// <param name="path">DB file path.</param>
        /// <param name="date">날짜(고유값)</param>
        /// <returns>보정값</returns>
        public CalibrationInfo LoadEventCalibration(string path, string date)
        {
            CalibrationInfo returnValue = new CalibrationInfo();

            // Matching works as in LoadEventBackground: exact LIKE on the date text, the last
            // matching row wins, and a default object is returned when none match.
            string strQuery = "select * from calibration where calibration_date like @date";

            using (SQLiteConnection conn = new SQLiteConnection(path))
            {
                conn.Open();
                SQLiteCommand command = new SQLiteCommand(strQuery, conn);
                command.Parameters.AddWithValue("@date", date);
                SQLiteDataReader _SQLiteDataReader = command.ExecuteReader();
                while (_SQLiteDataReader.Read())
                {
                    returnValue.Date = DateTime.Parse(_SQLiteDataReader["calibration_date"].ToString());
                    returnValue.aValue = double.Parse(_SQLiteDataReader["aValue"].ToString());
                    returnValue.bValue = double.Parse(_SQLiteDataReader["bValue"].ToString());
                    returnValue.cValue = double.Parse(_SQLiteDataReader["cValue"].ToString());
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Saves the calibration in database by the given FittingData.주어진 날짜에 해당하는 보정값을 DB에 저장
        /// </summary>
        /// <param name="calib">보정값.</param>
        public void saveCalibration(FittingData calib)
        {
            // Always writes to hh300.sql in the Database folder beside the executable, whatever
            // file the load methods were given.
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Database", "hh300.sql");
            using (SQLiteConnection conn = new SQLiteConnection(@"Data Source=" + path))
            {
                // The round-trip format o keeps the full time with fractional seconds and offset,
                // so DateTime.Parse in LoadCalibration can read the stored text back.
                string insertDate = calib.CreateTime.ToString("o");
                conn.Open();
                string strQueryCalib = "insert into calibration (calibration_date, aValue, bValue, cValue) values (@date, @a, @b, @c);";
                SQLiteCommand command = new SQLiteCommand(strQueryCalib, conn);
                command.Parameters.AddWithValue("@date", insertDate);
                // Coef must hold at least three terms. They are stored as aValue, bValue and
                // cValue, in that order.
                command.Parameters.AddWithValue("@a", calib.Coef[0]);
                command.Parameters.AddWithValue("@b", calib.Coef[1]);
                command.Parameters.AddWithValue("@c", calib.Coef[2]);
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Wraps a name in double quotes and doubles any double quote inside it, so an embedded
        /// quote cannot end the identifier early. Used wherever a library name goes into SQL text,
        /// since parameters cannot stand for table names.
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// Reports whether the reader's result has a column of that name. A lookup failure raised
        /// as IndexOutOfRangeException becomes false; any other exception still propagates.
        /// </summary>
        public static bool HasColumn(SQLiteDataReader sqlReader, string columnName)
        {
            try
            {
                return sqlReader.GetOrdinal(columnName) >= 0;
            }
            catch (IndexOutOfRangeException)
            {
                return false;
            }
        }

        #endregion

        #region -[DBManager SW library 읽기] / [DBManager Isotoe Library 읽기]       

        #region [DBManager Isotoe 라이브러리 ]      
        /// <summary>
        /// Gets the s w library list from db.Isotope Library 읽기
        /// </summary>
        /// <returns>The s w library list from db.</returns>
        public Dictionary<string, ObservableCollection<Isotope>> getSWLibraryFromDB()
        {
            // First collects every library name, then loads each table through getIsotopesFromDB.
            // That method opens its own connection to the same file while this one stays open.
            Dictionary<string, ObservableCollection<Isotope>> list = new Dictionary<string, ObservableCollection<Isotope>>();

            string strQuery = string.Format("select * from IsoLibName");
            List<string> libraryName = new List<string>();

            using (SQLiteConnection conn = new SQLiteConnection(LibraryDBPath))
            {
                conn.Open();
                SQLiteCommand command = new SQLiteCommand(strQuery, conn);
                SQLiteDataReader _SQLiteDataReader = command.ExecuteReader();
                while (_SQLiteDataReader.Read())
                {
                    // Names are kept in table order; each becomes both a dictionary key and the
                    // table that is queried.
                    libraryName.Add(_SQLiteDataReader["Name"].ToString());

                }
                for (int index = 0; index < libraryName.Count; index++)
                {
                    // Dictionary.Add throws ArgumentException if IsoLibName lists a name twice. A
                    // listed name with no matching table makes getIsotopesFromDB throw, so one bad
                    // entry stops the whole load.
                    list.Add(libraryName.ElementAt(index), getIsotopesFromDB(libraryName.ElementAt(index)));
                }
                conn.Close();
            }

            return list;
        }

        /// <summary>
        /// Looks up a cached library. An unknown name throws KeyNotFoundException, and a null name
        /// throws on Equals.
        /// </summary>
        public ObservableCollection<Isotope> getIsotopesFromList(string LibraryName)
        {
            // Qt에서 해당하는 library를 찾지 못하면 기본 library인 ANSI15_CLLBC를 쓰도록 해놓아서..
            // 여기에 있는것도 이름이 없으면 ANSI15_CLLBC로 처리하도록 함.
            if (LibraryName.Equals(string.Empty))
            {
                LibraryName = "ANSI15_CLLBC";
            }

            return SWLibraryList[LibraryName];
        }

        /// <summary>
        /// Returns a new collection of the library names in the dictionary's enumeration order.
        /// Changing it does not touch SWLibraryList.
        /// </summary>
        public ObservableCollection<string> getLibraryName()
        {
            ObservableCollection<string> temp = new ObservableCollection<string>();
            for (int index = 0; index < SWLibraryList.Count; index++)
            {
                temp.Add(SWLibraryList.Keys.ElementAt<string>(index));
            }
            return temp;
        }

        /// <summary>
        /// Gets the crystal information from db. Crystal Library 읽기    
        /// </summary>
        /// <returns>The crystal information from db.</returns>
        public ObservableCollection<CrystalInfo> getCrystalInfoFromDB()
        {
            //strQuery : 테이블 내용 읽기
            string strQuery = string.Format("select * from Crystal_Info");

            ObservableCollection<CrystalInfo> list = new ObservableCollection<CrystalInfo>();

            using (SQLiteConnection conn = new SQLiteConnection(LibraryDBPath))
            {
                conn.Open();     //DB 읽기 시작
                SQLiteCommand command = new SQLiteCommand(strQuery, conn);
                SQLiteDataReader _SQLiteDataReader = command.ExecuteReader();
                while (_SQLiteDataReader.Read())
                {
                    CrystalInfo iso = new CrystalInfo();
                    //DB에 이미 이름,검출기번호,FWHM,인덱스,검출기효율의 테이블이 존재함
                    iso.Crystal = _SQLiteDataReader["Crystal_Name"].ToString();
                    iso.Crystal_Number = int.Parse(_SQLiteDataReader["Crystal_Number"].ToString());

                    // FWHM is stored as two ';'-separated numbers; fewer than two parts throws
                    // IndexOutOfRangeException.
                    string[] FWHM = _SQLiteDataReader["FWHM"].ToString().Split(';');
                    iso.FWHM[0] = double.Parse(FWHM[0]);
                    iso.FWHM[1] = double.Parse(FWHM[1]);

                    // A trailing ';' is trimmed first, so 1.5;2.5; splits into two values rather
                    // than adding an empty third one that double.Parse would reject. Values are
                    // written into the array CrystalInfo already holds, so more coefficients than
                    // its length throws.
                    string[] efficiency = _SQLiteDataReader["Efficiency_Coefficent"].ToString().TrimEnd(';').Split(';');
                    for (int index = 0; index < efficiency.Length; ++index)
                    {
                        iso.Efficiency_Coefficent[index] = double.Parse(efficiency[index]);
                    }

                    iso.Wnd_ROI_En = double.Parse(_SQLiteDataReader["Wnd_ROI_En"].ToString());

                    // The list is only returned; storing it in CrystalList is left to the caller.
                    list.Add(iso);
                }
                conn.Close();
            }
            return list;
        }

        /// <summary>
        /// Returns the shared collection itself, so a change one caller makes is seen by every
        /// other reader of CrystalList.
        /// </summary>
        public ObservableCollection<CrystalInfo> getCrystalList()
        {
            return CrystalList;
        }

        public IEnumerable<string> getCrystalStrList()
        {
            // Deferred: the names are taken from CrystalList when the result is enumerated, not
            // when this method is called.
            return CrystalList.Select(s1 => s1.Crystal);
        }

        public CrystalInfo getCrystalInfoFromList(string name)
        {
            // An empty name falls back to NaI_2x2_HH300; a null name throws on Equals.
            if (name.Equals(string.Empty))
            {
                name = "NaI_2x2_HH300";
            }

            // Returns the first entry whose name matches exactly, case included, or null when none
            // does, so callers must check for null.
            foreach (CrystalInfo iso in CrystalList)
            {
                if (iso.Crystal.Equals(name))
                {
                    return iso;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the isotopes from db.Isotope 가져오기
        /// </summary>
        /// <param name="LibraryName">Library Name.</param>
        /// <returns>The isotopes(가져온 isotope)</returns>
        public ObservableCollection<Isotope> getIsotopesFromDB(string LibraryName)
        {
            // Library names are table names, so the name is quoted into the SQL text.
            string strQuery = string.Format("select * from {0}", QuoteIdentifier(LibraryName));

            // For IND_CeBr the five columns are cast to text and aliased back to their own names,
            // in the fixed order Name, MajorEnergy, MinorEnergy, Class, Info.
            if (LibraryName.Equals("IND_CeBr")) {         
                strQuery = string.Format("select cast(Name as text) as Name, cast(MajorEnergy as text) as MajorEnergy, cast(MinorEnergy as text) as MinorEnergy, cast(Class as text) as Class, cast(Info as text) as Info from {0}", QuoteIdentifier(LibraryName));
            }

            ObservableCollection<Isotope> list = new ObservableCollection<Isotope>();
            using (SQLiteConnection conn = new SQLiteConnection(LibraryDBPath))
            {
                conn.Open();    //DB 읽기 시작
                SQLiteCommand command = new SQLiteCommand(strQuery, conn);
                SQLiteDataReader _SQLiteDataReader = command.ExecuteReader();
                while (_SQLiteDataReader.Read())
                {
                    Isotope iso = new Isotope();
                    // Name and the major peak string are read by position 0 and 1, so those two
                    // columns must come first in every library table. The rest are read by name.
                    iso.IsoName = _SQLiteDataReader[0].ToString();

                    //Major Peak에 저장되어 있는 Peak energy 분리하기
                    string peakstr = _SQLiteDataReader[1].ToString();


                    // MajorEnergy holds energy;ratio pairs. For 661.7;0.85; the trailing ';' is
                    // trimmed, the split gives two items, and one NcPeak(661.7, 0.85) is added. An
                    // odd item count makes index+1 run past the array and throws, ending the load.
                    if (peakstr != string.Empty)
                    {
                        peakstr = peakstr.TrimEnd(';');
                        string[] temppeak = peakstr.Split(';');
                        for (int index = 0; index < temppeak.Length; index += 2)
                        {
                            double peakenergy = double.Parse(temppeak[index]);
                            double peakBR = double.Parse(temppeak[index + 1]);
                            NcPeak peak = new NcPeak(peakenergy, peakBR);
                            iso.Peaks.Add(peak);
                        }
                    }


                    // Minor Peak (Isotope Legacy용)
                    string minorstr = _SQLiteDataReader["MinorEnergy"].ToString();
                    // Parsed like the major pairs, but each pair is stored three ways: as an
                    // NcPeak in Unknown_Peak, and as energy and ratio in the parallel
                    // IsoMinorPeakEn and IsoMinorPeakBR lists, which stay the same length.
                    if (minorstr != string.Empty)
                    {
                        minorstr = minorstr.TrimEnd(';');
                        // A value made only of ';' is empty after trimming and is skipped here.
                        if (minorstr != "")
                        {
                            string[] tempminor = minorstr.Split(';');
                            for (int index = 0; index < tempminor.Length; index += 2)
                            {
                                double peakenergy = double.Parse(tempminor[index]);
                                double peakBR = double.Parse(tempminor[index + 1]);
                                NcPeak peak = new NcPeak(peakenergy, peakBR);

                                iso.Unknown_Peak.Add(peak);

                                iso.IsoMinorPeakEn.Add(peakenergy);
                                iso.IsoMinorPeakBR.Add(peakBR);
                            }
                        }
                    }

                    // Class and Info come back as empty strings when the column is NULL.
                    iso.Class = _SQLiteDataReader["Class"].ToString();
                    iso.Comment = _SQLiteDataReader["Info"].ToString();

                    list.Add(iso);
                }
                conn.Close();
            }
            return list;
        }
        #endregion


        /// <summary>
        /// Gets isotope from db(이름으로 아이소토프 찾기)     
        /// - 지금은 minor class를 안쓰고 major class만 쓰기 때문에 사용하지 않는 함수이다.          
        /// </summary>
        /// <param name="libName">Library Name.</param>
        /// <param name="IsoName">iso Name.</param>
        public Isotope GetIsotope(string libName, string IsoName)
        {
            // Scans the whole cached library. If several isotopes share the name, the last one
            // wins; with no match, a new empty Isotope is returned rather than null. An unknown
            // libName throws KeyNotFoundException.
            Isotope iso = new Isotope();

            for (int i = 0; i < SWLibraryList[libName].Count; i++)
            {
                if (IsoName.Equals(SWLibraryList[libName].ElementAt(i).IsoName))
                {
                    iso = SWLibraryList[libName].ElementAt(i);
                }
            }
            return iso;
        }

        /// <summary>
        /// Gets isotope and update to db(아이소토프 업데이트    )     
        /// </summary>
        /// <param name="libName">Library Name.</param>
        /// <param name="iso">New isotope.</param>
        /// <param name="originIso">Origin isotope.</param>
        public void UpdateIsotope(string libName, Isotope iso, string originIso)
        {
            // Only Name, Class and Info change; the peak columns stay as they are. Every row whose
            // Name equals originIso is updated.
            string strQuery = string.Format("Update {0} Set Name=@name, Class=@class, Info=@info Where Name=@originName;", QuoteIdentifier(libName));
            using (SQLiteConnection conn = new SQLiteConnection(LibraryDBPath))
            {
                conn.Open();
                SQLiteCommand command = new SQLiteCommand(strQuery, conn);
                command.Parameters.AddWithValue("@name", iso.IsoName);
                command.Parameters.AddWithValue("@class", iso.Class);
                command.Parameters.AddWithValue("@info", iso.Comment);
                command.Parameters.AddWithValue("@originName", originIso);
                command.ExecuteNonQuery();
                // Replaces the cached collection with a new one read from the file. A collection a
                // caller took from SWLibraryList before this call no longer reflects the library.
                SWLibraryList[libName] = getIsotopesFromDB(libName);
            }
        }

        /// <summary>
        /// Gets isotope and update to db(아이소토프 추가  )     
        /// </summary>
        /// <param name="libName">Library Name.</param>
        /// <param name="iso">New isotope.</param>
        public void AddIsotope(string libName, Isotope iso)
        {
            // MajorEnergy and MinorEnergy are left NULL, and getIsotopesFromDB reads them as empty
            // strings. The new isotope therefore loads with no peaks until UpdatePeakList sets
            // them.
            string strQuery = string.Format("Insert into {0} (Name, Class, Info) values (@name, @class, @info)", QuoteIdentifier(libName));
            using (SQLiteConnection conn = new SQLiteConnection(LibraryDBPath))
            {
                conn.Open();
                SQLiteCommand command = new SQLiteCommand(strQuery, conn);
                command.Parameters.AddWithValue("@name", iso.IsoName);
                command.Parameters.AddWithValue("@class", iso.Class);
                command.Parameters.AddWithValue("@info", iso.Comment);
                command.ExecuteNonQuery();
                // Reloads this library into the cache, as UpdateIsotope does.
                SWLibraryList[libName] = getIsotopesFromDB(libName);
            }
        }

        /// <summary>
        /// Gets isotope and delete from db(아이소토프 삭제)     
        /// </summary>
        /// <param name="libName">Library Name.</param>
        /// <param name="isoName">iso Name.</param>
        public void DeleteIsotope(string libName, string isoName)
        {
            // Removes every row with that name, then reloads the cached library.
            string strQuery = string.Format("Delete from {0} where Name = @name", QuoteIdentifier(libName));
            using (SQLiteConnection conn = new SQLiteConnection(LibraryDBPath))
            {
                conn.Open();
                SQLiteCommand command = new SQLiteCommand(strQuery, conn);
                command.Parameters.AddWithValue("@name", isoName);
                command.ExecuteNonQuery();
                SWLibraryList[libName] = getIsotopesFromDB(libName);
            }
        }

        /// <summary>
        /// Gets isotope peak and update to db(아이소토프 peak 업데이트)     
        /// </summary>
        /// <param name="libName">Library Name.</param>
        /// <param name="peakinfoList">Updated peaklist</param>
        public void UpdatePeakList(string libName, Isotope iso, ObservableCollection<IsotopePeakInfo> peakinfoList)
        {
            // Both strings are built from the same peak list, separated by IsotopePeakMajority,
            // and overwrite the stored major and minor columns.
            string updatedMajor = StringMgr.getIsotopePeakString(peakinfoList, NcEnumList.IsotopePeakMajority.Major);
            string updatedMinor = StringMgr.getIsotopePeakString(peakinfoList, NcEnumList.IsotopePeakMajority.Minor);
            string strQueryMajor = string.Format("Update {0} Set MajorEnergy = @energy Where Name = @name;", QuoteIdentifier(libName));
            string strQueryMinor = string.Format("Update {0} Set MinorEnergy = @energy Where Name = @name;", QuoteIdentifier(libName));

            using (SQLiteConnection conn = new SQLiteConnection(LibraryDBPath))
            {
                conn.Open();
                // The two updates run separately with no transaction, so a failure in the second
                // leaves the new major string saved next to the old minor one. Only IsoName is
                // used from iso.
                SQLiteCommand commandMajor = new SQLiteCommand(strQueryMajor, conn);
                commandMajor.Parameters.AddWithValue("@energy", updatedMajor);
                commandMajor.Parameters.AddWithValue("@name", iso.IsoName);
                commandMajor.ExecuteNonQuery();
                SQLiteCommand commandMinor = new SQLiteCommand(strQueryMinor, conn);
                commandMinor.Parameters.AddWithValue("@energy", updatedMinor);
                commandMinor.Parameters.AddWithValue("@name", iso.IsoName);
                commandMinor.ExecuteNonQuery();
                SWLibraryList[libName] = getIsotopesFromDB(libName);
            }
        }

        /// <summary>
        /// 라이브러리 추가      
        /// </summary>
        /// <param name="name">Library Name.</param>
        public void addLibrary(string name)
        {
            // Creates the table with Name and MajorEnergy as its first two columns, the order
            // getIsotopesFromDB relies on. If the table already exists, the create throws before
            // the name is registered in IsoLibName.
            string sqlCreate = string.Format("Create Table {0}('Name' TEXT, 'MajorEnergy' TEXT, 'MinorEnergy' TEXT, 'Class' TEXT, 'Info' TEXT, 'HelpVideo' TEXT);", QuoteIdentifier(name));
            string strQuery = "Insert into IsoLibName(Name) values (@name)";
            using (SQLiteConnection conn = new SQLiteConnection(LibraryDBPath))
            {
                conn.Open();
                new SQLiteCommand(sqlCreate, conn).ExecuteNonQuery();
                SQLiteCommand command = new SQLiteCommand(strQuery, conn);
                command.Parameters.AddWithValue("@name", name);
                command.ExecuteNonQuery();
            }
            // Rebuilds every cached library, not only the new one.
            reLoadLibraryDB();
        }

        /// <summary>
        /// 라이브러리 삭제      
        /// </summary>
        /// <param name="name">Library Name.</param>
        public void deleteLibrary(string name)
        {
            // The table is dropped before its IsoLibName row is removed. If the delete then fails,
            // the name stays listed without a table, and the next getSWLibraryFromDB throws.
            string sqlDelete = string.Format("Drop Table {0}", QuoteIdentifier(name));
            string strQuery = "Delete From IsoLibName Where Name = @name";
            using (SQLiteConnection conn = new SQLiteConnection(LibraryDBPath))
            {
                conn.Open();
                new SQLiteCommand(sqlDelete, conn).ExecuteNonQuery();
                SQLiteCommand command = new SQLiteCommand(strQuery, conn);
                command.Parameters.AddWithValue("@name", name);
                command.ExecuteNonQuery();
            }
            reLoadLibraryDB();
        }

        /// <summary>
        /// 라이브러리 리로드        
        /// </summary>
        public void reLoadLibraryDB()
        {
            // Clearing the old dictionary empties it for any code still holding that reference.
            // The property then points at a dictionary read fresh from the file.
            SWLibraryList.Clear();
            SWLibraryList = new Dictionary<string, ObservableCollection<Isotope>>();
            SWLibraryList = getSWLibraryFromDB();
        }

        #endregion

        #region -[DBManager 이벤트 로그 ] / [DBManager 이벤트 GPS ]
        /// <summary>
        /// Loads the event database list.이벤트 디텍터에 있는 db.sql을 읽기 위해 
        /// </summary>
        /// <param name="path">DB file path.</param>
        /// <returns>이벤트 로그</returns>
        public ObservableCollection<EventLogData> loadEventDBList(string path)
        {
            // Returns null, not an empty collection, when neither query layout can run; callers
            // must tell the two apart.
            var returnValue = new ObservableCollection<EventLogData>();
            // SELECT 구문에서 많은 필드 정보를 참조하는데 아래 정보를 기준으로 값을 매핑한다
            // 예) e._id==e.event_id, e.instrument_model==e.instrumentModel ....
            // 기존 검출기의 경우 검춭기에서 저장한 테이블명과 필드명으로 hh300.sql 표준을 맞춰야 한다
            string strQuery = @"SELECT e._id, e.instrument_Model, e.location, e.date, e.date_bg, e.acqtime, e.bgacqtime, e.cali_a, e.cali_b, e.cali_c, e.real_acqtime, e.avg_Gamma, e.max_Gamma, e.avg_Neutron, e.avg_Neutron, e.min_Neutron, e.event_detector, e.location, e.person_in_charge, 
                                        e.longitude, e.latitude, e.spectrumview, e.background, e.identification, e.begin, e.finish, e.comment 
                                FROM Event AS e 
                                GROUP BY e._id ORDER BY e._id;";

            // path is a bare file path here.
            using (SQLiteConnection connection = new SQLiteConnection(@"Data Source=" + path))
            {
                connection.Open();
                SQLiteDataReader reader;
                // Records which of the two layouts ran; every column read below picks its name
                // with joined.
                bool joined = false;
                // The flat layout is tried first. If it throws, for example on a column the file
                // lacks, the joined layout is tried next.
                try {
                    SQLiteCommand command = new SQLiteCommand(strQuery, connection);
                        reader = command.ExecuteReader();  
                    
                }
                catch(Exception) {
                    // The joined layout gives one row per event. Identification rows are merged
                    // with group_concat into ','-separated lists, and calibration, background, GPS
                    // and media come from LEFT JOINs, so an event without them still appears with
                    // NULL fields.
                    strQuery = @"SELECT e.event_id, e.instrumentModel, e.location, e.dateBegin, e.liveTime, e.realTime, e.avgGamma, e.maxGamma, e.avgNeutron, e.avgNeutron, e.maxNeutron, e.detector,e.location, e.user, e.spectrum, e.dateBegin, e.dateFinish, e.comment, e.calibration_date_calibration as date_calibration, 
                                group_concat(i.isotope) as isotope, group_concat(i.confidence_level) as confidence_level, group_concat(i.doserate) as doserate, group_concat(i.class) as class,
                                g.longitude, g.latitude, c.aValue, c.bValue, c.cValue,  m.filePath,  b.background_date as background_date,  b.spectrum as background_spectrum, b.acqTime as backgroundAcq 
                                FROM Event AS e LEFT JOIN identification AS i ON e.event_id = i.event_id_event  
                                LEFT JOIN calibration AS c ON e.calibration_date_calibration = c.calibration_date 
                                LEFT JOIN background AS b ON e.background_date_background = b.background_date 
                                LEFT JOIN gps AS g ON e.event_id = g.event_id_event 
                                LEFT JOIN (select event_id_event, group_concat(filePath) as filePath from media group by event_id_event) as m on e.event_id = m.event_id_event
                                GROUP BY e.event_id ORDER BY e.event_id;";
                    try {
                        SQLiteCommand command = new SQLiteCommand(strQuery, connection);
                        reader = command.ExecuteReader();
                        joined = true;
                    }
                    catch (Exception)
                    {
                        // Both layouts failed; the using block still disposes the connection.
                        connection.Close();
                        return null;
                    }
                }
                // Fields below are read by the column names of the layout that ran. Any row whose
                // field cannot be read or parsed is skipped silently by the catch around it.
                while (reader.Read())
                {
                    try
                    {
                        // [EventID(0)_InstrumentModel(5)_Location(9)_DateTime(23,18)_RealTime(22)_LiveTime(10)_Temperature]_[Gamma[12/13]_Neutron[15/16/17]_InstrumentStatus_GPS[20/21]_Calibration[6/7/8]_Background[4/5]_InstrumentError_User[18]]_[Detector(16)_Comment]_[Isotope[27/28/29/30], DoseRate[28/34], MaterialInfo(Class)[30/31]]  

                        EventLog _EventLog = new EventLog();

                        Spectrum _Spectrum = new Spectrum();
                        // The flat layout keeps the spectrum in spectrumview, the joined layout in
                        // spectrum.
                        _Spectrum.Channel = StringMgr.StringToDoubleArrBySplit(reader[joined ? "spectrum" : "spectrumview"].ToString(), ';', Document.GetInstance().CHANNELSIZE_3MeV); // spectrumview

                        SpectrumInfo _SpectrumInfo = new SpectrumInfo();

                        //Spectrum Summary
                        string[] gamma = reader[joined ? "avgGamma" : "avg_Gamma"].ToString().Split(' ');
                        // A urem/h value is multiplied by 0.01 and then by 1000, a net factor of
                        // 10, so 5 urem/h becomes 50. Any other unit is multiplied by 1000, so
                        // 0.05 becomes 50. The max value uses the unit of the average.
                        if (gamma[1].Equals("urem/h"))
                        {
                            _SpectrumInfo.AvgGamma = (Convert.ToDouble(gamma[0]) * 0.01) * 1000;
                            string[] gammaMax = reader[joined ? "maxGamma" : "max_Gamma"].ToString().Split(' ');
                            _SpectrumInfo.MaxGamma = (Convert.ToDouble(gammaMax[0]) * 0.01) * 1000;
                        }
                        else
                        {
                            _SpectrumInfo.AvgGamma = Convert.ToDouble(gamma[0]) * 1000;
                            string[] gammaMax = reader[joined ? "maxGamma" : "max_Gamma"].ToString().Split(' ');
                            _SpectrumInfo.MaxGamma = Convert.ToDouble(gammaMax[0]) * 1000;
                        }

                        // If either neutron field is NA, both are set to 0; otherwise only the
                        // number before the first space is kept.
                        if (reader[joined ? "avgNeutron" : "avg_Neutron"].ToString().Equals("NA") | reader[joined ? "maxNeutron" : "min_Neutron"].ToString().Equals("NA"))
                        {
                            _SpectrumInfo.AvgNeutron = 0;
                            _SpectrumInfo.MaxNeutron = 0;

                        }
                        else
                        {
                            _SpectrumInfo.AvgNeutron = Convert.ToDouble(reader[joined ? "avgNeutron" : "avg_Neutron"].ToString().Split(' ')[0]);
                            _SpectrumInfo.MaxNeutron = Convert.ToDouble(reader[joined ? "maxNeutron" : "min_Neutron"].ToString().Split(' ')[0]);
                        }

                        _EventLog.SpectrumInfo = _SpectrumInfo; // avg_Neutron, avg_Gamma, max_Neutron, max_Gamma

                        //Event information

                        EventItemInfo _EventItemInfo = new EventItemInfo();

                        _EventItemInfo.Detector = reader[joined ? "detector" : "event_detector"].ToString(); // event_detector
                        // The id also keys the returned EventLogData; an id that is not an integer
                        // makes the row be skipped.
                        _EventItemInfo.Event_ID = Convert.ToInt32(reader[joined ? "event_id" : "_id"].ToString()); // _id
                        _EventItemInfo.InstrumentModel = "SAM950";  // nothing usage
                        _EventItemInfo.InstrumentID = reader[joined ? "instrumentModel" : "instrument_model"].ToString(); // instrument_Model

                        // The joined layout keeps the date and the time together in dateBegin.
                        string time = joined ? reader["dateBegin"].ToString().Split('T', ' ').Last() : reader["begin"].ToString();
                        string date = joined ? reader["dateBegin"].ToString().Split('T', ' ')[0] : reader["date"].ToString();
                        // Pads every single-digit date and time part with a leading zero before
                        // parsing, so the time 9:5:3 becomes 09:05:03. Missing or unparsable parts
                        // leave DateTime unset, and the row is still kept.
                        try
                        {
                            string[] temp = date.Split('-');
                            if (temp[0].Length == 1)
                            {
                                temp[0] = "0" + temp[0];
                            }
                            if (temp[1].Length == 1)
                            {
                                temp[1] = "0" + temp[1];
                            }
                            if (temp[2].Length == 1)
                            {
                                temp[2] = "0" + temp[2];
                            }
                            date = string.Join("-", temp);
                            string[] temp2 = time.Split(':');
                            if (temp2[0].Length == 1)
                            {
                                temp2[0] = "0" + temp2[0];
                            }
                            if (temp2[1].Length == 1)
                            {
                                temp2[1] = "0" + temp2[1];
                            }
                            if (temp2[2].Length == 1)
                            {
                                temp2[2] = "0" + temp2[2];
                            }
                            time = string.Join(":", temp2);
                            _EventItemInfo.DateTime = Convert.ToDateTime(date + "T" + time);
                        }
                        catch (Exception)
                        {

                        }

                        // The flat acqtime becomes RealTime and real_acqtime becomes LiveTime; the
                        // spectrum's AcqTime copies the real time.
                        _EventItemInfo.RealTime = double.Parse(reader[joined ? "realTime" : "acqtime"].ToString()); // acqtime

                        _Spectrum.AcqTime = _EventItemInfo.RealTime; // acqtime

                        _EventItemInfo.LiveTime = double.Parse(reader[joined ? "liveTime" : "real_acqtime"].ToString()); // real_acqtime

                        _EventItemInfo.UserName = reader[joined ? "user" : "person_in_charge"].ToString(); // person_in_charge
                        _EventItemInfo.Location = reader["location"].ToString(); //   location

                        // The background date decides below whether the event gets a parsed
                        // background.
                        string BackgroundValue = reader[joined ? "background_date" : "date_bg"].ToString(); // date_bg

                        string Longtitude = reader["longitude"].ToString(); // longitude
                        string Latitude = reader["latitude"].ToString();    // latitude

                        // Kept as raw text. A LEFT JOIN without a GPS row gives empty strings
                        // here.
                        _EventItemInfo.Coordinates = new Coordinates(Longtitude, Latitude);

                        _EventItemInfo.Comment = reader["comment"].ToString();  // comment

                        _EventLog.Spectrum = _Spectrum;
                        _EventLog.EventInfo = _EventItemInfo;

                        // Founded Isotope
                        string _Isotopes = reader[joined ? "isotope" : "identification"].ToString(); // isotope, confidence_level, doserate, class

                        if (!_Isotopes.Equals(string.Empty))
                        {
                            // Found isotopes are '|'-separated entries, each
                            // "name;confidence%;dose unit;class". Empty entries are dropped. The
                            // joined layout gives each part as its own ','-separated list.
                            string[] _isoSplit = _Isotopes.Trim().Split(new char[] { joined ? ',' : '|' }, StringSplitOptions.RemoveEmptyEntries);
                            try
                            {


                                for (int i = 0; i < _isoSplit.Length; i++)
                                {
                                    // In the joined layout, the i-th isotope pairs with the i-th
                                    // entry of the confidence, dose and class lists. A list
                                    // shorter than the isotope list throws, and the catch stops
                                    // adding isotopes for this event.
                                    string[] _iso_element_split = joined ? new string[] { _isoSplit[i], reader["confidence_level"].ToString().Split(',')[i], reader["doserate"].ToString().Split(',')[i], reader["class"].ToString().Split(',')[i] } : _isoSplit[i].Trim().Split(';');
                                    FoundIsotope _isoItem = new FoundIsotope();

                                    _isoItem.FullName = _iso_element_split[0];
                                    _isoItem.Class = _iso_element_split[3];
                                    // Confidence text such as 95% becomes 95.
                                    _isoItem.ConfidenceLevel = Double.Parse(_iso_element_split[1].Replace("%", string.Empty));

                                    // Uses the same unit rule as gamma: times 10 for urem/h, times
                                    // 1000 otherwise.
                                    string[] doseRate = _iso_element_split[2].Split(' ');
                                    if (doseRate[1].Equals("urem/h"))
                                    {
                                        _isoItem.Doserate = Convert.ToDouble(doseRate[0]) * 0.01 * 1000;
                                    }
                                    else
                                    {
                                        _isoItem.Doserate = (Convert.ToDouble(doseRate[0]) * 1000);
                                    }

                                    _EventLog.FoundIsotopes.Add(_isoItem);

                                }
                            }
                            catch (Exception e)
                            {
                                // Isotopes added before the failure stay, and the event itself is
                                // still returned.
                                Console.WriteLine(e);
                            }
                        }

                        // Background
                        if(BackgroundValue.Equals("") || reader[joined ? "background_spectrum" : "background"].ToString().Equals(""))
                        {
                            _EventLog.Background = new BackgroundInfo(Document.GetInstance().CHANNELSIZE_3MeV);
                        }
                        else {
                            double[] bg_spectrum = StringMgr.StringToDoubleArrBySplit(reader[joined ? "background_spectrum" : "background"].ToString(), ';', Document.GetInstance().CHANNELSIZE_3MeV);
                            string realAcqtime = reader[joined ? "backgroundAcq" : "bgAcqtime"].ToString();
                            // The one acquisition text is passed for both time arguments of
                            // BackgroundInfo.
                            _EventLog.Background = new BackgroundInfo(BackgroundValue, bg_spectrum, realAcqtime, realAcqtime); // date_bg, background
                        }

                        // 보정 정보
                        // Calibration
                        if (!reader[joined ? "aValue" : "cali_a"].ToString().Equals(string.Empty))
                        {
                            double a = Convert.ToDouble(reader[joined ? "aValue" : "cali_a"].ToString());
                            double b = Convert.ToDouble(reader[joined ? "bValue" : "cali_b"].ToString());
                            double c = Convert.ToDouble(reader[joined ? "cValue" : "cali_c"].ToString());
                            _EventLog.Calibration = new CalibrationInfo(a, b, c);
                            _EventLog.Spectrum.EnCalib_Quadratic = new FittingData(_EventLog.Calibration.aValue, _EventLog.Calibration.bValue, _EventLog.Calibration.cValue);
                        }
                        else
                        {
                            _EventLog.Calibration = new CalibrationInfo();
                            _EventLog.Spectrum.EnCalib_Quadratic = new FittingData(_EventLog.Calibration.aValue, _EventLog.Calibration.bValue, _EventLog.Calibration.cValue);
                        }

                        // Rows whose spectrum or background array came out longer than
                        // CHANNELSIZE_3MeV are left out of the result.
                        if (_EventLog.Spectrum.Channel.Length  > Document.GetInstance().CHANNELSIZE_3MeV ||
                            _EventLog.Background.Channel.Length > Document.GetInstance().CHANNELSIZE_3MeV)
                            continue;

                        returnValue.Add(new EventLogData(_EventItemInfo.Event_ID, _EventLog));
                    }
                    catch (Exception)
                    {

                    }
                }
                // Reached once reading finishes. On the early return above, the using block
                // disposes the connection instead.
                reader.Close();
                connection.Close();
            }

            return returnValue;
        }

        /// <summary>
        /// Media file read
        /// </summary>
        /// <returns>미디어(이미지) 경로</returns>
        public List<string> loadEventMedia(string path, int id)
        {
            // path is a bare file path. The connection string is built from it before path is cut
            // down to its folder by removing hh300.sql.
            string strPath = @"Data Source=" + path;
            path = path.Replace("hh300.sql", "");
            List<string> returnValue = new List<string>();
            // id is an int, so formatting it into the text yields only digits.
            string strQuery = string.Format("select filePath from media where event_id_event = {0} ", id);
            using (SQLiteConnection conn = new SQLiteConnection(strPath))
            {
                conn.Open();
                SQLiteCommand command = new SQLiteCommand(strQuery, conn);
                SQLiteDataReader _SQLiteDataReader = command.ExecuteReader();
                while (_SQLiteDataReader.Read())
                {
                    // Stored paths are split on '/', and the item at index 5 is taken as the file
                    // name: /a/b/c/d/img.jpg splits into an empty first item, then a, b, c, d and
                    // img.jpg. A path with fewer segments throws. Only files that exist in the
                    // folder are returned.
                    string[] split = _SQLiteDataReader["filePath"].ToString().Split('/');
                    if (File.Exists(path + split[5]))
                        returnValue.Add(path + split[5]);
                }
            }
            return returnValue;
        }
        /// <summary>
        /// Loads the gps.DB에 있는 gps값 읽어오기(위도,경도)
        /// </summary>
        /// <param name="path">DB file path.</param>
        /// <param name="id">이벤트 id</param>
        /// <returns>위치 정보(위도,경도)</returns>
        public Coordinates loadGPS(string path, int id)
        {
            // Expects a full connection string. The last matching gps row wins; with no row, a
            // default Coordinates is returned.
            Coordinates returnValue = new Coordinates();

            string strQuery = string.Format("select longitude, latitude from gps where event_id_event = {0}", id);

            using (SQLiteConnection conn = new SQLiteConnection(path))
            {
                conn.Open();
                SQLiteCommand command = new SQLiteCommand(strQuery, conn);
                SQLiteDataReader _SQLiteDataReader = command.ExecuteReader();
                while (_SQLiteDataReader.Read())
                {
                    returnValue.Longitude = Convert.ToDouble(_SQLiteDataReader["longitude"].ToString());
                    returnValue.Latitude = Convert.ToDouble(_SQLiteDataReader["latitude"].ToString());
                }
            }

            return returnValue;
        }
        /// <summary>
        /// Comment update      
        /// </summary>
        public void updateEventComment(string path, int eventid, string comment)
        {
            // A bare file path becomes the connection string.
            path = @"Data Source=" + path;
            // The row is matched on event_id, the second layout's key column, or on _id in the
            // flat layout. The comment goes through a parameter.
            string strQuery = string.Format("update event set comment=@comment where event_id={0}", eventid);
            using (SQLiteConnection conn = new SQLiteConnection(path))
            {
                conn.Open();
                SQLiteCommand command = new SQLiteCommand(strQuery, conn);
                command.Parameters.AddWithValue("@comment", comment);
                try
                {
                    command.ExecuteNonQuery();
                }
                catch (SQLiteException)
                {
                    // The same command is reused with new text: @comment stays bound and @id is
                    // added. Only SQLiteException leads here.
                    command.CommandText = "update event set comment=@comment where _id=@id";
                    command.Parameters.AddWithValue("@id", eventid);
                    command.ExecuteNonQuery();
                }
            }
        }
        #endregion

        #region -[DBManager Normal 검출기 상시감시 ]
        public NormalSpectrumDataViewModel getNormalDB(string date, string path)
        {
            string strPath = @"Data Source=" + path;
            // One slot per second of a day, 86400 in all. Enumerable.Repeat puts the same
            // NormalDBDataValueItem object in every slot, so all seconds without a row share it.
            NormalDBDataValueItem[] values = Enumerable.Repeat(new NormalDBDataValueItem(), 86400).ToArray();
            string strQuery = "select * from normal where date like @date";
            using (SQLiteConnection conn = new SQLiteConnection(strPath))
            {
                conn.Open();
                SQLiteCommand command = new SQLiteCommand(strQuery, conn);
                // The trailing % makes date a prefix, so every row whose date text starts with it
                // matches.
                command.Parameters.AddWithValue("@date", date + "%");
                SQLiteDataReader _SQLiteDataReader = command.ExecuteReader();
                // With no matching rows, a view model made without values is returned; the using
                // block still disposes the connection.
                if (!_SQLiteDataReader.HasRows)
                    return new NormalSpectrumDataViewModel();

                while (_SQLiteDataReader.Read())
                {
                    // The stored date is parsed and reformatted, so the time used below is always
                    // HH:mm:ss, whatever form is stored.
                    DateTime date2 = Convert.ToDateTime(_SQLiteDataReader["date"].ToString());
                    string dateStr = date2.ToString("yyyy-MM-dd");
                    string timeStr = date2.ToString("HH:mm:ss");
                    string User = "";
                    User = _SQLiteDataReader["User"].ToString();
                    string location = _SQLiteDataReader["Location"].ToString();
                    double gamma = Convert.ToDouble(_SQLiteDataReader["Gamma"].ToString());
                    double neutron = Convert.ToDouble(_SQLiteDataReader["Neutron"].ToString());
                    string latitude = _SQLiteDataReader["Latitude"].ToString();
                    string longitude = _SQLiteDataReader["Longitude"].ToString();
                    // date : 2019-11-11 / time : 12:00:00
                    var normalvalue = new NormalDBDataValueItem(gamma, neutron, User, location, dateStr, timeStr, latitude, longitude);
                    var timeSplitted = timeStr.Split(':');
                    // Seconds since midnight pick the slot, so 12:00:00 gives 12*3600 = 43200. Two
                    // rows in the same second keep the later one read, and a prefix that matches
                    // several days maps them onto the same slots.
                    int data_index = Convert.ToInt32(timeSplitted[0]) * 3600 + Convert.ToInt32(timeSplitted[1]) * 60 + Convert.ToInt32(timeSplitted[2]);
                    values[data_index] = normalvalue;
                }
            }

            return new NormalSpectrumDataViewModel(values);
        }
        #endregion

        #region -[DBManager DB file check ]
        /// <summary>
        /// DB에 여러가지가 있는 것을 단순화를 하기 때문에 아이소토프 DB에 이미 column이 존재하는 지 확인함(DB 초기화 여부 결정)    
        /// </summary>
        private bool isExistColumn(string column, string table, string DBName)
        {
            string strQuery = string.Format("select count(*) from {0} where type='column' and name=@name", QuoteIdentifier(table));
            using (SQLiteConnection conn = new SQLiteConnection(LibraryDBPath))
            {
                conn.Open();
                SQLiteCommand command = new SQLiteCommand(strQuery, conn);
                command.Parameters.AddWithValue("@name", column);
                SQLiteDataReader _SQLiteDataReader = command.ExecuteReader();
                return false;
            }
        }

        /// <summary>
        /// DB에 여러가지가 있는 것을 단순화를 하기 때문에 아이소토프 DB에 이미 table이 존재하는 지 확인함(DB 초기화 여부 결정)    
        /// </summary>
        private bool isExistTable(string table, string DBName)
        {
            // sqlite_master lists every table in the library file, so this count is 1 when the
            // named table exists.
            string strQuery = "select count(*) from sqlite_master where type='table' and name=@name";
            using (SQLiteConnection conn = new SQLiteConnection(LibraryDBPath))
            {
                conn.Open();
                SQLiteCommand command = new SQLiteCommand(strQuery, conn);
                command.Parameters.AddWithValue("@name", table);
                SQLiteDataReader _SQLiteDataReader = command.ExecuteReader();
                return false;
            }
        }
        #endregion

        #region -[DBManager Detector Label & Crystal 이름 변경 ]
        /// <summary>
        /// 검출기 레이블 이름을 크리스탈 이름으로 변경       
        /// </summary>
        public string DetectorLabel_To_CrystalStr(string label)
        {
            // Maps a two-character detector label to a crystal name. Each of the fourteen labels
            // 0A to 0N has one name; any other label, null included, gives NaI_4x4x16, the name
            // for 0L.
            switch (label)
            {
                case "0A":
                    return "CGN_1_5x1_5";
                case "0B":
                    return "LGN_1_5x1_5";
                case "0C":
                    return "NaI_3x3";
                case "0D":
                    return "NaI_2x2";
                case "0E":
                    return "NaI_1_5x1_5";
                case "0F":
                    return "NaI_2x4x16";
                case "0G":
                    return "NaI_3x5x16";
                case "0H":
                    return "CGM_2x2";
                case "0I":
                    return "LGM_2x2";
                case "0J":
                    return "NaI_1x1";
                case "0K":
                    return "NaI_2x3";
                case "0L":
                    return "NaI_4x4x16";
                case "0M":
                    return "CeBr_3x3";
                case "0N":
                    return "LaBr_3x3";
                default:
                    return "NaI_4x4x16";

            }
        }

        /// <summary>
        /// 크리스탈 이름을 검출기 레이블 이름으로 변경       
        /// </summary>
        public string CrystalStrl_To_DetectorLabel(string crystal)
        {
            // Exact inverse of DetectorLabel_To_CrystalStr for the fourteen names. Any other name
            // gives 0L, so an unknown label comes back as 0L after a round trip.
            switch (crystal)
            {
                case "CGN_1_5x1_5":
                    return "0A";
                case "LGN_1_5x1_5":
                    return "0B";
                case "NaI_3x3":
                    return "0C";
                case "NaI_2x2":
                    return "0D";
                case "NaI_1_5x1_5":
                    return "0E";
                case "NaI_2x4x16":
                    return "0F";
                case "NaI_3x5x16":
                    return "0G";
                case "CGM_2x2":
                    return "0H";
                case "LGM_2x2":
                    return "0I";
                case "NaI_1x1":
                    return "0J";
                case "NaI_2x3":
                    return "0K";
                case "NaI_4x4x16":
                    return "0L";
                case "CeBr_3x3":
                    return "0M";
                case "LaBr_3x3":
                    return "0N";
                default:
                    return "0L";


            }
        }
        #endregion

        #endregion

        #region IDisposable Support
        /// <summary>
        /// Empty: no resource is held between calls, because each method opens and disposes its own
        /// connection.
        /// </summary>
        public void Dispose()
        {
        }
        #endregion
    }
}
