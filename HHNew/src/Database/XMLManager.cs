/*
 * Reads and writes two kinds of XML: the SystemData.xml settings file, which holds program and
 * recalibration options, and radiation event logs in an N42-style RadInstrumentData layout. For
 * settings, checkSystemDataFile creates the file with defaults when it is absent. The two
 * updateSystemDataXML overloads rewrite either the whole file or only its Recalibration part, and
 * the two load methods parse it into ProgramSetting or RecalibrationSetting. For event logs, an
 * EventLog is turned into an element tree that is either saved to a path or returned as a string,
 * and loadEventLogXML parses such a file back into an EventLog. Callers use the shared object from
 * GetInstance; apart from that object, the only state is a StringProcessor that splits and joins
 * channel and coefficient text.
 */
namespace HHNew.Database
{
    using HHNew.Database.Model;
    using HHNew.Enum;
    using HHNew.Helper.Processor;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Xml;

    /// <summary>
    /// Every method builds a fresh XmlDocument and keeps nothing between calls. How failures are
    /// reported differs from method to method, so each method's comment says whether it returns
    /// false or null, or throws to the caller.
    /// </summary>
    public class XMLManager : IDisposable
    {
        /// <summary>
        /// Shared by the event-log methods. It splits ChannelData and CoefficientValues text into
        /// values when loading, and joins channel and coefficient arrays into space-separated text
        /// when saving.
        /// </summary>
        private StringProcessor StringMgr = new StringProcessor();

        /// <summary>
        /// Created once, when the class is first used, and handed out by GetInstance. The class
        /// declares no constructor, so it has an implicit public one, and any other instance shares
        /// nothing with this one.
        /// </summary>
        private static readonly XMLManager instance = new XMLManager();

        /// <summary>
        /// Returns the same object on every call. No locking is needed here, because the static
        /// initializer has already built the instance.
        /// </summary>
        public static XMLManager GetInstance()
        {
            return instance;
        }

        private string programSettingEntirePath
            => ("Data Source=" + AppDomain.CurrentDomain.BaseDirectory + "SystemData.xml");

        /// <summary>
        /// This is a relative file name, so File.Exists, Load and Save resolve it against the
        /// process's current working directory at the time of the call. Every settings method uses
        /// this name.
        /// </summary>
        private string programSettingXmlName => "SystemData.xml";

        /// <summary>
        /// Returns true when the settings file already exists. Otherwise it writes a default file
        /// and returns false. The load methods take false as "nothing to read yet" and return a
        /// fresh default object instead of parsing the file that was just written.
        /// </summary>
        private bool checkSystemDataFile()
        {
            if (!System.IO.File.Exists(this.programSettingXmlName))
            {
                // The default tree is built in memory and saved once, at the end.
                XmlDocument document = new XmlDocument();
                document.CreateXmlDeclaration("1.0", "UTF-8", "");
                XmlNode settingNode = document.CreateElement("Setting");
                XmlNode programNode = document.CreateElement("Program");
                XmlNode presetNode = document.CreateElement("Preset");
                XmlAttribute modeAttribute = document.CreateAttribute("Mode");
                modeAttribute.Value = "Count";
                presetNode.Attributes.Append(modeAttribute);
                XmlNode timeNode = document.CreateElement("Time");
                timeNode.InnerText = "60";
                XmlNode countNode = document.CreateElement("Count");
                countNode.InnerText = "3000";
                XmlNode incrementTimeNode = document.CreateElement("IncrementTime");
                incrementTimeNode.InnerText = "10";
                XmlNode incrementCountNode = document.CreateElement("IncrementCount");
                incrementCountNode.InnerText = "1000";
                XmlNode passwordNode = document.CreateElement("Password");
                passwordNode.InnerText = "1234";
                XmlNode languageNode = document.CreateElement("Language");
                languageNode.InnerText = "English";
                XmlNode unitNode = document.CreateElement("Unit");
                unitNode.InnerText = "uSv/h";
                // One Radresponder element with the Sponsor and value attributes, as the loader
                // reads it.
                XmlNode radresponderNode = document.CreateElement("Radresponder");
                XmlAttribute sponsorAttribute = document.CreateAttribute("Sponsor");
                sponsorAttribute.Value = "RenvaRo";
                XmlAttribute valueAttribute = document.CreateAttribute("value");
                valueAttribute.Value = "Testing/Training";
                radresponderNode.Attributes.Append(sponsorAttribute);
                radresponderNode.Attributes.Append(valueAttribute);
                // The loaders query exactly this layout. Setting/Program holds Preset (a Mode
                // attribute with Time and Count children), then IncrementTime, IncrementCount,
                // Password, Language, Unit and Radresponder. Setting/Recalibration holds Library
                // and Crystal. The default has no RadresponderList children, so the name list
                // starts out empty.
                presetNode.AppendChild(timeNode);
                presetNode.AppendChild(countNode);
                programNode.AppendChild(presetNode);
                programNode.AppendChild(incrementTimeNode);
                programNode.AppendChild(incrementCountNode);
                programNode.AppendChild(passwordNode);
                programNode.AppendChild(languageNode);
                programNode.AppendChild(unitNode);
                programNode.AppendChild(radresponderNode);
                XmlNode recalibrationNode = document.CreateElement("Recalibration");
                XmlNode libraryNode = document.CreateElement("Library");
                libraryNode.InnerText = "ANSI15_NAI";
                XmlNode crystalNode = document.CreateElement("Crystal");
                crystalNode.InnerText = "NaI_3x3";
                recalibrationNode.AppendChild(libraryNode);
                recalibrationNode.AppendChild(crystalNode);
                settingNode.AppendChild(programNode);
                settingNode.AppendChild(recalibrationNode);
                document.AppendChild(settingNode);
                // After this save the method still returns false, so a first call to
                // loadSystemDataXml or loadRecalibrationData returns an in-memory default rather
                // than the values written above.
                document.Save(this.programSettingXmlName);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Rewrites the whole settings file from Data and returns true, or returns false on any
        /// exception. The tree has the same layout as the default file, plus one RadresponderList
        /// child for each Radresponder name.
        /// </summary>
        public bool updateSystemDataXML(ProgramSetting Data)
        {
            try
            {
                // The method starts from an empty document instead of loading the existing file,
                // so anything the old file held that is not written below is gone after the save.
                XmlDocument document = new XmlDocument();
                document.CreateXmlDeclaration("1.0", "UTF-8", "");
                XmlNode settingNode = document.CreateElement("Setting");
                XmlNode programNode = document.CreateElement("Program");
                XmlNode presetNode = document.CreateElement("Preset");
                XmlAttribute modeAttribute = document.CreateAttribute("Mode");
                // PresetType Count and Time map to their own names. Any other value leaves Mode
                // with no value, and the next load hands that empty text to setPresetTypeByString.
                if (Data.PresetType == SettingEnum.PresetType.Count)
                    modeAttribute.Value = "Count";
                else if (Data.PresetType == SettingEnum.PresetType.Time)
                    modeAttribute.Value = "Time";
                XmlNode timeNode = document.CreateElement("Time");
                XmlNode countNode = document.CreateElement("Count");
                // loadSystemDataXml reads Time and Count back with int.Parse. Text that is not a
                // whole number, such as "60.5", therefore makes the next load show its error
                // message and return null.
                timeNode.InnerText = Data.SpectrumPreset.AcqTime.ToString();
                countNode.InnerText = Data.SpectrumPreset.AcqCount.ToString();
                presetNode.Attributes.Append(modeAttribute);
                presetNode.AppendChild(timeNode);
                presetNode.AppendChild(countNode);
                XmlNode incrementTimeNode = document.CreateElement("IncrementTime");
                incrementTimeNode.InnerText = Data.IncrementTime.ToString();
                XmlNode incrementCountNode = document.CreateElement("IncrementCount");
                incrementCountNode.InnerText = Data.IncrementCount.ToString();
                XmlNode passwordNode = document.CreateElement("Password");
                passwordNode.InnerText = Data.Password;
                XmlNode languageNode = document.CreateElement("Language");
                // Only Language 0 writes English; any other value, such as 1 or 2, writes Korean.
                // The file therefore holds just two language states.
                if (Data.Language == 0)
                    languageNode.InnerText = "English";
                else
                    languageNode.InnerText = "Korean";
                XmlNode unitNode = document.CreateElement("Unit");
                unitNode.InnerText = Data.Unit;
                // Sponsor and value sit as attributes on Radresponder, and loadSystemDataXml
                // requires both of them.
                XmlNode radresponderNode = document.CreateElement("Radresponder");
                XmlAttribute sponsorAttribute = document.CreateAttribute("Sponsor");
                sponsorAttribute.Value = Data.Radresponder.RadresponderSponsor;
                XmlAttribute valueAttribute = document.CreateAttribute("value");
                valueAttribute.Value = Data.Radresponder.RadresponderName;
                radresponderNode.Attributes.Append(sponsorAttribute);
                radresponderNode.Attributes.Append(valueAttribute);
                // Writes one RadresponderList child per name, in list order, nested inside
                // Radresponder; loadSystemDataXml collects them back in document order. An empty
                // list writes no children. A null list throws, and the method returns false.
                for (int j = 0; j < Data.Radresponder.RadresponderNameList.Count; j++)
                {
                    XmlNode listNode = document.CreateElement("RadresponderList");
                    listNode.InnerText = Data.Radresponder.RadresponderNameList[j];
                    radresponderNode.AppendChild(listNode);
                }
                // Library and Crystal come from RecalibrationSettingInfo. If that object is null,
                // the method throws and returns false before anything is saved.
                XmlNode recalibrationNode = document.CreateElement("Recalibration");
                XmlNode libraryNode = document.CreateElement("Library");
                libraryNode.InnerText = Data.RecalibrationSettingInfo.Library;
                XmlNode crystalNode = document.CreateElement("Crystal");
                crystalNode.InnerText = Data.RecalibrationSettingInfo.Crystal;
                recalibrationNode.AppendChild(libraryNode);
                recalibrationNode.AppendChild(crystalNode);
                // The Program children go in the same order as in the default file, so both
                // writers produce the same layout.
                programNode.AppendChild(presetNode);
                programNode.AppendChild(incrementTimeNode);
                programNode.AppendChild(incrementCountNode);
                programNode.AppendChild(passwordNode);
                programNode.AppendChild(languageNode);
                programNode.AppendChild(unitNode);
                programNode.AppendChild(radresponderNode);
                settingNode.AppendChild(programNode);
                settingNode.AppendChild(programNode);
                settingNode.AppendChild(recalibrationNode);
                document.AppendChild(settingNode);
                // Save is the last step. An exception while building the tree, such as a null
                // Radresponder or SpectrumPreset, therefore leaves the existing file untouched.
                document.Save(this.programSettingXmlName);
                return true;
            }
            catch (Exception)
            {
                // Every exception, including one from Save, ends here as false, and the cause is
                // not kept.
                return false;
            }
        }

        /// <summary>
        /// Edits the existing file in place instead of rebuilding it, so the Program settings
        /// survive. It needs both the file and a /Setting/Recalibration element. If either is
        /// missing, Load or the explicit throw sends control to the catch, and the method returns
        /// false without creating anything.
        /// </summary>
        public bool updateSystemDataXML(RecalibrationSetting data)
        {
            try
            {
                XmlDocument document = new XmlDocument();
                document.Load(this.programSettingXmlName);
                XmlNode recalibrationNode = document.SelectSingleNode("/Setting/Recalibration");
                if (recalibrationNode == null)
                {
                    throw new Exception();
                }
                // Only direct children named exactly Library or Crystal are changed. Other
                // children stay as they are, and a missing Library or Crystal is not added. If a
                // name appears more than once, every copy gets the same value.
                for (int i = 0; i < recalibrationNode.ChildNodes.Count; i++)
                {
                    XmlNode childNode = recalibrationNode.ChildNodes[i];
                    if (childNode.Name == "Library")
                    {
                        childNode.InnerText = data.Library;
                    }
                    else if (childNode.Name == "Crystal")
                    {
                        childNode.InnerText = data.Crystal;
                    }
                }
                // The whole loaded tree is written back, so content outside Recalibration is saved
                // unchanged.
                document.Save(this.programSettingXmlName);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Has three outcomes. It returns the parsed settings when the file exists, or a new
        /// default ProgramSetting when checkSystemDataFile had to create the file. When a number
        /// fails to parse or a setter throws, it shows the WrongSystemData message and returns
        /// null. Load errors and missing elements throw to the caller instead, because only the
        /// final conversion step is inside a try.
        /// </summary>
        public ProgramSetting loadSystemDataXml()
        {
            // This call can itself write a new file, so on a first run the method returns defaults
            // without reading anything.
            if (this.checkSystemDataFile())
            {
                ProgramSetting preSetting = new ProgramSetting();
                XmlDocument document = new XmlDocument();
                document.Load(this.programSettingXmlName);
                XmlNodeList presetNodes = document.SelectNodes("/Setting/Program/Preset");
                string mode = string.Empty;
                string time = string.Empty;
                string count = string.Empty;
                // If several Preset elements exist, the last one wins. If there are none, the
                // three strings stay empty and int.Parse below fails, which leads to the message
                // and a null result.
                foreach (XmlNode presetNode in presetNodes)
                {
                    mode = presetNode.Attributes["Mode"].Value;
                    time = presetNode.SelectSingleNode("Time").InnerText;
                    count = presetNode.SelectSingleNode("Count").InnerText;
                }
                // Each SelectSingleNode result is used without a null check, so a missing
                // Password, Language, IncrementTime, IncrementCount or Unit element throws
                // NullReferenceException from here to the caller.
                string password = document.SelectSingleNode("/Setting/Program/Password").InnerText;
                string language = document.SelectSingleNode("/Setting/Program/Language").InnerText;
                string incrementTime = document.SelectSingleNode("/Setting/Program/IncrementTime").InnerText;
                string incrementCount = document.SelectSingleNode("/Setting/Program/IncrementCount").InnerText;
                string unit = document.SelectSingleNode("/Setting/Program/Unit").InnerText;
                // Radresponder and both of its attributes are required. A missing one throws
                // NullReferenceException to the caller, outside the try below.
                XmlNode radresponderNode = document.SelectSingleNode("/Setting/Program/Radresponder");
                string sponsor = radresponderNode.Attributes["Sponsor"].Value;
                string radresponderName = radresponderNode.Attributes["value"].Value;
                // Collects every RadresponderList under Radresponder in document order. When there
                // are none, the list is simply empty.
                XmlNodeList radresponderListNodes = document.SelectNodes("/Setting/Program/Radresponder/RadresponderList");
                List<string> showListString = new List<string>();
                foreach (XmlNode listNode in radresponderListNodes)
                {
                    showListString.Add(listNode.InnerText);
                }
                XmlNodeList recalibrationNodes = document.SelectNodes("/Setting/Recalibration");
                string library = string.Empty;
                string crystal = string.Empty;
                // If there are several Recalibration elements, the last one wins. If there are
                // none, library and crystal stay empty strings. A Recalibration element without
                // Library or Crystal throws to the caller.
                foreach (XmlNode recalibrationNode in recalibrationNodes)
                {
                    library = recalibrationNode.SelectSingleNode("Library").InnerText;
                    crystal = recalibrationNode.SelectSingleNode("Crystal").InnerText;
                }
                try
                {
                    // All conversions run in one try, so any bad number or failing setter produces
                    // the same single message and a null result. int.Parse and Convert.ToInt32 use
                    // the current culture: "3000" becomes 3000, while "" or "3e3" throws
                    // FormatException.
                    SpectrumPresetInfo presetInfo = new SpectrumPresetInfo(int.Parse(time), int.Parse(count));
                    RecalibrationSetting setting = new RecalibrationSetting(library, crystal);
                    preSetting.SpectrumPreset = presetInfo;
                    preSetting.RecalibrationSettingInfo = setting;
                    preSetting.setPresetTypeByString(mode);
                    preSetting.Password = password;
                    preSetting.IncrementTime = Convert.ToInt32(incrementTime);
                    preSetting.IncrementCount = Convert.ToInt32(incrementCount);
                    preSetting.setLanguageTypeByString(language);
                    preSetting.setUnitTypeByString(unit);
                    // The Radresponder model receives the sponsor, the collected name list (which
                    // may be empty) and the selected name from the value attribute.
                    preSetting.Radresponder = new HHNew.Database.Model.Radresponder(sponsor, showListString, radresponderName);
                    return preSetting;
                }
                catch (Exception)
                {
                    // After the message, the method returns null, so callers must handle a null
                    // setting as well as a default one.
                    MessageBox.Show(Application.Current.Resources["WrongSystemData"].ToString());
                    return null;
                }
            }
            // Reached only when checkSystemDataFile has just created the file. The returned object
            // takes its values from ProgramSetting's constructor, not from the file.
            return new ProgramSetting();
        }

        /// <summary>
        /// Reads only the Recalibration part of the settings file. If the file is absent, it is
        /// created with defaults, and an empty RecalibrationSetting is returned rather than the
        /// defaults that were just written. There is no try here, so load errors and a
        /// Recalibration element lacking Library or Crystal throw to the caller.
        /// </summary>
        public RecalibrationSetting loadRecalibrationData()
        {
            if (!this.checkSystemDataFile())
            {
                return new RecalibrationSetting();
            }
            XmlDocument document = new XmlDocument();
            document.Load(this.programSettingXmlName);
            XmlNodeList list = document.SelectNodes("/Setting/Recalibration");
            if (list == null)
            {
                return null;
            }
            string library = string.Empty;
            string crystal = string.Empty;
            // If there are several Recalibration elements, the last one wins. If there are none,
            // the result is built from two empty strings.
            foreach (XmlNode node in list)
            {
                library = node.SelectSingleNode("Library").InnerText;
                crystal = node.SelectSingleNode("Crystal").InnerText;
            }
            return new RecalibrationSetting(library, crystal);
        }

        /// <summary>
        /// Parses an N42-style event file into a new EventLog. The required parts are a
        /// RadInstrumentData root with RadInstrumentInformation, AnalysisResults and
        /// EnergyCalibration/CoefficientValues. Every RadMeasurement needs a MeasurementClassCode,
        /// and each chosen measurement needs a Spectrum; the foreground also needs
        /// RadInstrumentState/StateVector. Everything else falls back to 0, "0" or the EventLog
        /// defaults.
        /// </summary>
        public EventLog loadEventLogXML(string path)
        {
            EventLog log = new EventLog();
            // One try covers the whole parse. Any missing required element, unparsable number or
            // short token list therefore discards the partly filled log and returns null.
            try
            {
                XmlDocument document = new XmlDocument();
                document.Load(path);
                XmlNode rootNode = null;
                XmlNode backgroundNode = null;
                XmlNode foregroundNode = null;
                // Only the document's top-level nodes are searched. Matching uses Name, which
                // includes any prefix, so a prefixed root such as n42:RadInstrumentData is not
                // found, rootNode stays null, and the load returns null.
                foreach (XmlNode childNode in document.ChildNodes)
                {
                    if (childNode.Name == "RadInstrumentData")
                    {
                        rootNode = childNode;
                    }
                }
                // The XmlNode indexer returns the first child element with that exact Name, or
                // null. A missing RadInstrumentInformation therefore throws at the first check
                // below.
                XmlNode instrumentInfoNode = rootNode["RadInstrumentInformation"];
                string manufacturer = string.Empty;
                string modelName = string.Empty;
                string instrumentId = string.Empty;
                string startDateTime = string.Empty;
                // Spectra are read into the default 1024 channels. Arrays start zero-filled so a
                // missing ChannelData still gives a full-length spectrum.
                int channelCount = RendaLin.Object.Spectrum.DEFAULT_SPECTRUM_SIZE;
                // Each of these three fields is optional. An absent one leaves the matching
                // EventInfo field at the value EventLog gave it on construction.
                if (instrumentInfoNode["RadInstrumentManufacturerName"] != null)
                {
                    manufacturer = instrumentInfoNode["RadInstrumentManufacturerName"].InnerText;
                    log.EventInfo.Manufacture = manufacturer;
                }
                if (instrumentInfoNode["RadInstrumentModelName"] != null)
                {
                    modelName = instrumentInfoNode["RadInstrumentModelName"].InnerText;
                    log.EventInfo.InstrumentModel = modelName;
                }
                if (instrumentInfoNode["RadInstrumentIdentifier"] != null)
                {
                    instrumentId = instrumentInfoNode["RadInstrumentIdentifier"].InnerText;
                    log.EventInfo.InstrumentID = instrumentId;
                }
                // Any RadMeasurement whose class code is not exactly "Background" counts as
                // foreground. If there is more than one of a kind, the last one in document order
                // is used.
                foreach (XmlNode measurementNode in rootNode.ChildNodes)
                {
                    if (measurementNode.Name == "RadMeasurement")
                    {
                        if (measurementNode["MeasurementClassCode"].InnerText == "Background")
                        {
                            backgroundNode = measurementNode;
                        }
                        else
                        {
                            foregroundNode = measurementNode;
                        }
                    }
                }
                // These defaults are used when the foreground, or one of its parts, is absent.
                // spectrumValue3 to spectrumValue5 and the label are never read from the file, so
                // they stay 0 and "None".
                string realTime = "0";
                string liveTime = "0";
                double doseRate = 0.0;
                double grossCount = 0.0;
                double spectrumValue3 = 0.0;
                double spectrumValue4 = 0.0;
                double spectrumValue5 = 0.0;
                string spectrumLabel = "None";
                double[] channels = Enumerable.Repeat<double>(0.0, channelCount).ToArray<double>();
                if (foregroundNode != null)
                {
                    if (foregroundNode["StartDateTime"] != null)
                    {
                        startDateTime = foregroundNode["StartDateTime"].InnerText;
                        // Convert.ToDateTime parses with the current culture. A trailing offset
                        // such as "+09:00", as the save methods write it, makes the parse convert
                        // the time to the machine's local time.
                        log.EventInfo.DateTime = Convert.ToDateTime(startDateTime);
                    }
                    if (foregroundNode["RealTimeDuration"] != null)
                    {
                        realTime = foregroundNode["RealTimeDuration"].InnerText;
                        realTime = realTime.Replace("PT", "");
                        realTime = realTime.Replace("S", "");
                        log.EventInfo.RealTime = Convert.ToDouble(realTime);
                    }
                    // Spectrum is required. If it is missing, the next line throws
                    // NullReferenceException and the load returns null.
                    XmlNode spectrumNode = foregroundNode["Spectrum"];
                    if (spectrumNode["LiveTimeDuration"] != null)
                    {
                        liveTime = spectrumNode["LiveTimeDuration"].InnerText;
                        liveTime = liveTime.Replace("PT", "");
                        liveTime = liveTime.Replace("S", "");
                        log.EventInfo.LiveTime = Convert.ToDouble(liveTime);
                    }
                    if (spectrumNode["ChannelData"] != null)
                    {
                        string channelText = spectrumNode["ChannelData"].InnerText;
                        // StringMgr splits the text on spaces, with channelCount passed as the
                        // length. Its result replaces the zero-filled default array.
                        channels = this.StringMgr.StringToDoubleArrBySplit(channelText, ' ', channelCount);
                    }
                    XmlNode grossCountsNode = foregroundNode["GrossCounts"];
                    if (grossCountsNode != null)
                    {
                        try
                        {
                            // Takes only the first whitespace-separated token of CountData;
                            // passing an empty separator array makes Split cut at any whitespace.
                            // A failure here, such as a missing CountData or text that starts with
                            // a space (which gives an empty first token), is printed to the
                            // console and leaves grossCount at 0 instead of failing the load.
                            grossCount = Convert.ToDouble(grossCountsNode["CountData"].InnerText.Split(new char[0])[0]);
                        }
                        catch (Exception exception)
                        {
                            Console.WriteLine(exception);
                        }
                    }
                    XmlNode doseRateNode = foregroundNode["DoseRate"];
                    if (doseRateNode != null)
                    {
                        string doseRateText = doseRateNode["DoseRateValue"].InnerText.Trim();
                        string doseRateUnit = doseRateNode["DoseRateValue"].Attributes["units"].Value;
                        // Once DoseRate exists, DoseRateValue and its units attribute are
                        // required. The text is trimmed first so that a leading space does not
                        // produce an empty first token.
                        doseRate = Convert.ToDouble(doseRateText.Split(new char[0])[0]);
                    // Both branches yield the same scale: 0.12 uSv/h becomes 120, and 12 urem/h
                    // also becomes 120, because 1 urem/h equals 0.01 uSv/h. Any other unit keeps
                    // its number unscaled. The save methods write AvgGamma / 1000 labelled uSv/h,
                    // and this factor of 1000 reverses that.
                    if (doseRateUnit.Equals("uSv/h"))
                    {
                        doseRate *= 1000.0;
                    }
                    else if (doseRateUnit.Equals("urem/h"))
                    {
                        doseRate *= 10.0;
                    }
                    }
                    // RadInstrumentState and StateVector must exist, or indexing into them throws
                    // and the load returns null. Only GeographicPoint is allowed to be missing.
                    XmlNode geoPointNode = foregroundNode["RadInstrumentState"]["StateVector"]["GeographicPoint"];
                    if (geoPointNode != null)
                    {
                        string latitudeText = geoPointNode["LatitudeValue"].InnerText;
                        string longitudeText = geoPointNode["LongitudeValue"].InnerText;
                        try
                        {
                            double parsedValue = 0.0;
                            // TryParse uses the current culture and sets parsedValue to 0 on
                            // failure, so an unreadable latitude or longitude becomes 0 without an
                            // error. Because parsedValue is reset by each call, a bad longitude
                            // gives 0 rather than the latitude. A missing LatitudeValue or
                            // LongitudeValue element throws before this try is reached, and the
                            // load returns null.
                            double.TryParse(latitudeText, out parsedValue);
                            log.EventInfo.Coordinates.Latitude = parsedValue;
                            double.TryParse(longitudeText, out parsedValue);
                            log.EventInfo.Coordinates.Longitude = Convert.ToDouble(parsedValue);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                // Built even when there is no foreground measurement; in that case every value is
                // one of the defaults above.
                log.SpectrumInfo = new SpectrumInfo(doseRate, grossCount, spectrumValue3, spectrumValue4, spectrumValue5, spectrumLabel);
                // The background measurement is optional. Without it, log.Background keeps
                // whatever value EventLog gave it.
                if (backgroundNode != null)
                {
                    string backgroundStart = string.Empty;
                    string backgroundRealTime = "0";
                    string backgroundLiveTime = "0";
                    double[] backgroundChannels = Enumerable.Repeat<double>(0.0, channelCount).ToArray<double>();
                    if (backgroundNode["StartDateTime"] != null)
                    {
                        // The background start is kept as raw text, unlike the foreground start,
                        // which is parsed. The durations are likewise stripped of PT and S but
                        // passed on as strings: "PT300.00S" becomes "300.00".
                        backgroundStart = backgroundNode["StartDateTime"].InnerText;
                    }
                    if (backgroundNode["RealTimeDuration"] != null)
                    {
                        backgroundRealTime = backgroundNode["RealTimeDuration"].InnerText;
                        backgroundRealTime = backgroundRealTime.Replace("PT", "");
                        backgroundRealTime = backgroundRealTime.Replace("S", "");
                    }
                    // As with the foreground, a background measurement without Spectrum throws and
                    // the load returns null.
                    XmlNode backgroundSpectrumNode = backgroundNode["Spectrum"];
                    if (backgroundSpectrumNode["LiveTimeDuration"] != null)
                    {
                        backgroundLiveTime = backgroundSpectrumNode["LiveTimeDuration"].InnerText;
                        backgroundLiveTime = backgroundLiveTime.Replace("PT", "");
                        backgroundLiveTime = backgroundLiveTime.Replace("S", "");
                    }
                    if (backgroundSpectrumNode["ChannelData"] != null)
                    {
                        string backgroundChannelText = backgroundSpectrumNode["ChannelData"].InnerText;
                        backgroundChannels = this.StringMgr.StringToDoubleArrBySplit(backgroundChannelText, ' ', channelCount);
                    }
                    log.Background = new BackgroundInfo(backgroundStart, backgroundChannels, backgroundRealTime, backgroundLiveTime);
                }
                XmlNodeList nuclideNodes = null;
                // AnalysisResults must exist, or indexing into it throws and the load returns
                // null. NuclideAnalysisResults inside it may be absent, which leaves FoundIsotopes
                // as constructed.
                if (rootNode["AnalysisResults"]["NuclideAnalysisResults"] != null)
                {
                    nuclideNodes = rootNode["AnalysisResults"]["NuclideAnalysisResults"].ChildNodes;
                }
                if (nuclideNodes != null && nuclideNodes.Count != 0)
                {
                    // A nuclide without a dose-rate or activity element gets 0 for it.
                    string nuclideName;
                    double nuclideDoseRate = 0.0;
                    string nuclideActivity = "0";
                    double confidence = 0.0;
                    // Every child node of NuclideAnalysisResults is treated as a nuclide and must
                    // have NuclideName and NuclideIDConfidenceValue. Resetting the dose rate and
                    // activity on each pass keeps one nuclide's values from carrying over into the
                    // next.
                    foreach (XmlNode nuclideNode in nuclideNodes)
                    {
                        nuclideName = nuclideNode["NuclideName"].InnerText;
                        nuclideDoseRate = 0.0;
                        nuclideActivity = "0";
                        if (nuclideNode["NuclideDoserate"] != null)
                        {
                            string innerText = nuclideNode["NuclideDoserate"].InnerText;
                            if (innerText != null)
                            {
                                // The text must be a number and a unit separated by a single
                                // space. A single token makes doseRateParts[1] throw, and the
                                // whole load returns null.
                                string[] doseRateParts = innerText.Split(new char[] { ' ' });
                                if (doseRateParts[1].Equals("urem/h"))
                                {
                                    // urem/h is first converted to uSv/h by 0.01 and then scaled
                                    // by 1000, like the other branch. So "5 urem/h" gives 50, and
                                    // "0.05 uSv/h" also gives 50. Every unit other than urem/h is
                                    // treated as uSv/h.
                                    nuclideDoseRate = (Convert.ToDouble(doseRateParts[0]) * 0.01) * 1000.0;
                                }
                                else
                                {
                                    nuclideDoseRate = Convert.ToDouble(doseRateParts[0]) * 1000.0;
                                }
                            }
                        }
                        if (nuclideNode["NuclideActivity"] != null)
                        {
                            nuclideActivity = nuclideNode["NuclideActivity"].InnerText;
                        }
                        // The save methods write neither NuclideDoserate nor NuclideActivity, so
                        // nuclides in their files read back with 0 and "0".
                        confidence = Convert.ToDouble(nuclideNode["NuclideIDConfidenceValue"].InnerText);
                        // Each isotope carries the foreground real time, which is "0" when
                        // RealTimeDuration was absent. The same text is converted again here, so a
                        // value that parsed above parses here too.
                        FoundIsotope isotope = new FoundIsotope(nuclideName, "", nuclideDoseRate, nuclideActivity, confidence, Convert.ToDouble(realTime));
                        log.FoundIsotopes.Add(isotope);
                    }
                }
                CalibrationInfo calibration = new CalibrationInfo();
                // EnergyCalibration is required; if it is missing, the indexing throws and the
                // load returns null. A missing CoefficientValues returns null directly.
                XmlNode coefficientNode = rootNode["EnergyCalibration"]["CoefficientValues"];
                if (coefficientNode == null)
                {
                    return null;
                }
                string coefficientText = coefficientNode.InnerText;
                // Tokens are read in file order as c, b, a: "0 3 0.0001" gives cValue 0, bValue 3
                // and aValue 0.0001. Fewer than three tokens throw and the load returns null;
                // extra tokens are ignored. FittingData receives the same three strings in a, b, c
                // order.
                string[] coefficients = this.StringMgr.SplitString(coefficientText, ' ');
                calibration.aValue = Convert.ToDouble(coefficients[2]);
                calibration.bValue = Convert.ToDouble(coefficients[1]);
                calibration.cValue = Convert.ToDouble(coefficients[0]);
                log.Calibration = calibration;
                // Spectrum is set last, after every step that can fail. It gets the foreground
                // channels (zeros when none were read) and the stripped real time.
                log.Spectrum = new HHNew.Database.Model.Spectrum(channels, new RendaLin.Object.FittingData(coefficients[2], coefficients[1], coefficients[0]), realTime);
                return log;
            }
            catch (Exception)
            {
                // The partly filled log is dropped, so callers see either a complete EventLog or
                // null.
                return null;
            }
        }

        /// <summary>
        /// Writes the EventLog as an N42-style RadInstrumentData file at path, overwriting any
        /// existing file, and returns true. Any exception, including one from a null Background,
        /// SpectrumInfo or Spectrum, returns false. loadEventLogXML reads the element names written
        /// here, and getXMLContent builds the same tree as a string.
        /// </summary>
        public bool saveEventLogXML(EventLog data, string path)
        {
            try
            {
                // Only whole hours of the local offset are written, so minutes are dropped. For
                // example, +9 h gives "+09:00", 0 gives "+00:00", and −5 h formats as "-05:00".
                TimeSpan utcOffset = TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow);
                string offsetText = "";
                if (utcOffset.Hours >= 0)
                {
                    offsetText = string.Format("+{0:00}:00", utcOffset.Hours);
                }
                else
                {
                    offsetText = string.Format("{0:00}:00", utcOffset.Hours);
                }
                XmlDocument document = new XmlDocument();
                document.CreateXmlDeclaration("1.0", "UTF-8", "");
                // The root carries the N42 schema location, the xsi prefix declaration, a default
                // namespace and a document UUID.
                XmlNode rootNode = document.CreateElement("RadInstrumentData");
                XmlAttribute schemaLocationAttribute = document.CreateAttribute("xsi:schemaLocation");
                schemaLocationAttribute.Value = "http://physics.nist.gov/N42/2011/N42 https://www.nist.gov/document/n42xsd";
                XmlAttribute xsiAttribute = document.CreateAttribute("xmlns:xsi");
                xsiAttribute.Value = "http://www.w3.org/2001/XMLSchema-instance";
                XmlAttribute xmlnsAttribute = document.CreateAttribute("xmlns");
                xmlnsAttribute.Value = "http://physics.nist.gov/N42/2011/N42";
                // A new GUID is made on every call, so saving the same log twice gives files that
                // differ in n42DocUUID.
                string docUuid = Guid.NewGuid().ToString();
                XmlAttribute uuidAttribute = document.CreateAttribute("n42DocUUID");
                uuidAttribute.Value = docUuid;
                rootNode.Attributes.Append(schemaLocationAttribute);
                rootNode.Attributes.Append(xsiAttribute);
                rootNode.Attributes.Append(xmlnsAttribute);
                rootNode.Attributes.Append(uuidAttribute);
                // The creator name is fixed text and differs from the one getXMLContent writes.
                XmlNode creatorNameNode = document.CreateElement("RadInstrumentDataCreatorName");
                creatorNameNode.InnerText = "SAM940+";
                XmlNode instrumentInfoNode = document.CreateElement("RadInstrumentInformation");
                XmlAttribute instrumentIdAttribute = document.CreateAttribute("id");
                instrumentIdAttribute.Value = "radIns";
                instrumentInfoNode.Attributes.Append(instrumentIdAttribute);
                // The manufacturer is fixed text, while the identifier and model come from
                // EventInfo. loadEventLogXML copies all three back into EventInfo.
                XmlNode manufacturerNode = document.CreateElement("RadInstrumentManufacturerName");
                manufacturerNode.InnerText = "RenvaRo Corp.";
                XmlNode identifierNode = document.CreateElement("RadInstrumentIdentifier");
                identifierNode.InnerText = data.EventInfo.InstrumentID;
                XmlNode modelNameNode = document.CreateElement("RadInstrumentModelName");
                modelNameNode.InnerText = data.EventInfo.InstrumentModel;
                XmlNode classCodeNode = document.CreateElement("RadInstrumentClassCode");
                classCodeNode.InnerText = "Radionuclide Identifier";
                instrumentInfoNode.AppendChild(manufacturerNode);
                instrumentInfoNode.AppendChild(identifierNode);
                instrumentInfoNode.AppendChild(modelNameNode);
                instrumentInfoNode.AppendChild(classCodeNode);
                // The two detector entries have the ids "Gamma" and "Neutron", which the
                // radDetectorInformationReference attributes below refer to.
                XmlNode gammaDetectorNode = document.CreateElement("RadDetectorInformation");
                XmlAttribute gammaIdAttribute = document.CreateAttribute("id");
                gammaIdAttribute.Value = "Gamma";
                gammaDetectorNode.Attributes.Append(gammaIdAttribute);
                XmlNode gammaCategoryNode = document.CreateElement("RadDetectorCategoryCode");
                gammaCategoryNode.InnerText = "Gamma";
                XmlNode gammaKindNode = document.CreateElement("RadDetectorKindCode");
                gammaKindNode.InnerText = "Other";
                gammaDetectorNode.AppendChild(gammaCategoryNode);
                gammaDetectorNode.AppendChild(gammaKindNode);
                XmlNode neutronDetectorNode = document.CreateElement("RadDetectorInformation");
                XmlAttribute neutronIdAttribute = document.CreateAttribute("id");
                neutronIdAttribute.Value = "Neutron";
                neutronDetectorNode.Attributes.Append(neutronIdAttribute);
                XmlNode neutronCategoryNode = document.CreateElement("RadDetectorCategoryCode");
                neutronCategoryNode.InnerText = "Neutron";
                XmlNode neutronKindNode = document.CreateElement("RadDetectorKindCode");
                neutronKindNode.InnerText = "Other";
                neutronDetectorNode.AppendChild(neutronCategoryNode);
                neutronDetectorNode.AppendChild(neutronKindNode);
                XmlNode calibrationNode = document.CreateElement("EnergyCalibration");
                XmlAttribute calibrationIdAttribute = document.CreateAttribute("id");
                calibrationIdAttribute.Value = "EnergyCalibration-1";
                calibrationNode.Attributes.Append(calibrationIdAttribute);
                XmlNode coefficientNode = document.CreateElement("CoefficientValues");
                // The coefficients come from the spectrum's quadratic energy calibration, with 3
                // passed to StringMgr as the count. loadEventLogXML reads the resulting tokens as
                // c, b, a, in that order.
                coefficientNode.InnerText = this.StringMgr.ArrToSpaceStringReverse(data.Spectrum.EnCalib_Quadratic.Coef, 3);
                calibrationNode.AppendChild(coefficientNode);
                XmlNode foregroundNode = document.CreateElement("RadMeasurement");
                XmlAttribute foregroundIdAttribute = document.CreateAttribute("id");
                foregroundIdAttribute.Value = "RadMeasurement-1";
                XmlAttribute foregroundGroupAttribute = document.CreateAttribute("radMeasurementGroupReferences");
                foregroundGroupAttribute.Value = "RadMeasurementGroup-1";
                foregroundNode.Attributes.Append(foregroundIdAttribute);
                foregroundNode.Attributes.Append(foregroundGroupAttribute);
                XmlNode foregroundClassNode = document.CreateElement("MeasurementClassCode");
                foregroundClassNode.InnerText = "Foreground";
                XmlNode foregroundStartNode = document.CreateElement("StartDateTime");
                // Local wall-clock time without fractions, followed by the offset text, for
                // example "T14:05:09+09:00". The loader's date parse then turns this back into
                // local time.
                foregroundStartNode.InnerText = data.EventInfo.DateTime.ToString("yyyy-MM-ddTHH:mm:ss") + offsetText;
                XmlNode foregroundRealTimeNode = document.CreateElement("RealTimeDuration");
                // Real time gets two decimals and live time three. "N" formats add the current
                // culture's group separators, so 3600 seconds becomes "PT3,600.00S" under an
                // English culture; the loader parses that back with the same culture.
                foregroundRealTimeNode.InnerText = string.Format("PT{0:N2}S", data.Spectrum.AcqTime);
                XmlNode foregroundSpectrumNode = document.CreateElement("Spectrum");
                XmlAttribute foregroundSpectrumIdAttribute = document.CreateAttribute("id");
                foregroundSpectrumIdAttribute.Value = "RadMeasurement-1-Spectrum-1";
                XmlAttribute foregroundDetectorAttribute = document.CreateAttribute("radDetectorInformationReference");
                foregroundDetectorAttribute.Value = "Gamma";
                XmlAttribute foregroundCalibrationAttribute = document.CreateAttribute("energyCalibrationReference");
                foregroundCalibrationAttribute.Value = "EnergyCalibration-1";
                foregroundSpectrumNode.Attributes.Append(foregroundSpectrumIdAttribute);
                foregroundSpectrumNode.Attributes.Append(foregroundDetectorAttribute);
                foregroundSpectrumNode.Attributes.Append(foregroundCalibrationAttribute);
                XmlNode foregroundLiveTimeNode = document.CreateElement("LiveTimeDuration");
                foregroundLiveTimeNode.InnerText = string.Format("PT{0:N3}S", data.EventInfo.LiveTime);
                XmlNode foregroundChannelNode = document.CreateElement("ChannelData");
                // Channel counts are joined by StringMgr into one space-separated string, which
                // the loader splits on spaces.
                foregroundChannelNode.InnerText = this.StringMgr.ArrToSpaceString(data.Spectrum.Channel);
                foregroundSpectrumNode.AppendChild(foregroundLiveTimeNode);
                foregroundSpectrumNode.AppendChild(foregroundChannelNode);
                // Gross counts are filed under the Neutron detector, with AvgNeutron as CountData.
                // The loader takes the first token of this text as the gross count.
                XmlNode grossCountsNode = document.CreateElement("GrossCounts");
                XmlAttribute grossCountsIdAttribute = document.CreateAttribute("id");
                grossCountsIdAttribute.Value = "RadMeasurement-1N";
                XmlAttribute grossCountsDetectorAttribute = document.CreateAttribute("radDetectorInformationReference");
                grossCountsDetectorAttribute.Value = "Neutron";
                grossCountsNode.Attributes.Append(grossCountsIdAttribute);
                grossCountsNode.Attributes.Append(grossCountsDetectorAttribute);
                XmlNode grossCountsLiveTimeNode = document.CreateElement("LiveTimeDuration");
                grossCountsLiveTimeNode.InnerText = string.Format("PT{0:N2}S", data.Spectrum.AcqTime);
                XmlNode countDataNode = document.CreateElement("CountData");
                countDataNode.InnerText = data.SpectrumInfo.AvgNeutron.ToString();
                grossCountsNode.AppendChild(grossCountsLiveTimeNode);
                grossCountsNode.AppendChild(countDataNode);
                XmlNode doseRateNode = document.CreateElement("DoseRate");
                XmlAttribute doseRateIdAttribute = document.CreateAttribute("id");
                doseRateIdAttribute.Value = "RadMeasurement-1D";
                XmlAttribute doseRateDetectorAttribute = document.CreateAttribute("radDetectorInformationReference");
                doseRateDetectorAttribute.Value = "Gamma";
                doseRateNode.Attributes.Append(doseRateIdAttribute);
                doseRateNode.Attributes.Append(doseRateDetectorAttribute);
                XmlNode doseRateValueNode = document.CreateElement("DoseRateValue");
                XmlAttribute unitsAttribute = document.CreateAttribute("units");
                unitsAttribute.Value = "uSv/h";
                doseRateValueNode.Attributes.Append(unitsAttribute);
                // AvgGamma is divided by 1000 and labelled uSv/h, so AvgGamma 120 writes "0.12".
                // The loader multiplies uSv/h values by 1000 to recover 120.
                doseRateValueNode.InnerText = (data.SpectrumInfo.AvgGamma / 1000.0).ToString();
                doseRateNode.AppendChild(doseRateValueNode);
                XmlNode stateNode = document.CreateElement("RadInstrumentState");
                XmlAttribute stateIdAttribute = document.CreateAttribute("id");
                stateIdAttribute.Value = "RadMeasurement-1-RadInstrumentState-1";
                XmlAttribute stateInstrumentAttribute = document.CreateAttribute("radInstrumentInformationReference");
                stateInstrumentAttribute.Value = "RadInstrument-1";
                stateNode.Attributes.Append(stateIdAttribute);
                stateNode.Attributes.Append(stateInstrumentAttribute);
                XmlNode stateVectorNode = document.CreateElement("StateVector");
                stateNode.AppendChild(stateVectorNode);
                // StateVector and GeographicPoint are written even for zero coordinates, so files
                // from this method always contain the RadInstrumentState/StateVector chain that
                // the loader requires. Coordinates use the current culture, like the loader's
                // TryParse.
                XmlNode geoPointNode = document.CreateElement("GeographicPoint");
                stateVectorNode.AppendChild(geoPointNode);
                XmlNode latitudeNode = document.CreateElement("LatitudeValue");
                latitudeNode.InnerText = data.EventInfo.Coordinates.Latitude.ToString();
                XmlNode longitudeNode = document.CreateElement("LongitudeValue");
                longitudeNode.InnerText = data.EventInfo.Coordinates.Longitude.ToString();
                geoPointNode.AppendChild(latitudeNode);
                geoPointNode.AppendChild(longitudeNode);
                foregroundNode.AppendChild(foregroundClassNode);
                foregroundNode.AppendChild(foregroundStartNode);
                foregroundNode.AppendChild(foregroundRealTimeNode);
                foregroundNode.AppendChild(foregroundSpectrumNode);
                foregroundNode.AppendChild(grossCountsNode);
                foregroundNode.AppendChild(doseRateNode);
                foregroundNode.AppendChild(stateNode);
                // The background measurement is always written, so data.Background must not be
                // null. Its live time gets two decimals, where the foreground's gets three.
                XmlNode backgroundNode = document.CreateElement("RadMeasurement");
                XmlAttribute backgroundIdAttribute = document.CreateAttribute("id");
                backgroundIdAttribute.Value = "RadMeasurement-2";
                XmlAttribute backgroundGroupAttribute = document.CreateAttribute("radMeasurementGroupReferences");
                backgroundGroupAttribute.Value = "RadMeasurementGroup-1";
                backgroundNode.Attributes.Append(backgroundIdAttribute);
                backgroundNode.Attributes.Append(backgroundGroupAttribute);
                XmlNode backgroundClassNode = document.CreateElement("MeasurementClassCode");
                backgroundClassNode.InnerText = "Background";
                XmlNode backgroundStartNode = document.CreateElement("StartDateTime");
                // The background start gets the same offset text as the foreground; that offset is
                // taken from the current moment, not from either timestamp.
                backgroundStartNode.InnerText = data.Background.Date.ToString("yyyy-MM-ddTHH:mm:ss") + offsetText;
                XmlNode backgroundRealTimeNode = document.CreateElement("RealTimeDuration");
                backgroundRealTimeNode.InnerText = string.Format("PT{0:N2}S", data.Background.AcqTime);
                XmlNode backgroundSpectrumNode = document.CreateElement("Spectrum");
                XmlAttribute backgroundSpectrumIdAttribute = document.CreateAttribute("id");
                backgroundSpectrumIdAttribute.Value = "RadMeasurement-2-Spectrum-2";
                XmlAttribute backgroundDetectorAttribute = document.CreateAttribute("radDetectorInformationReference");
                backgroundDetectorAttribute.Value = "Gamma";
                XmlAttribute backgroundCalibrationAttribute = document.CreateAttribute("energyCalibrationReference");
                backgroundCalibrationAttribute.Value = "EnergyCalibration-1";
                backgroundSpectrumNode.Attributes.Append(backgroundSpectrumIdAttribute);
                backgroundSpectrumNode.Attributes.Append(backgroundDetectorAttribute);
                backgroundSpectrumNode.Attributes.Append(backgroundCalibrationAttribute);
                XmlNode backgroundLiveTimeNode = document.CreateElement("LiveTimeDuration");
                backgroundLiveTimeNode.InnerText = string.Format("PT{0:N2}S", data.Background.LiveTime);
                XmlNode backgroundChannelNode = document.CreateElement("ChannelData");
                backgroundChannelNode.InnerText = this.StringMgr.ArrToSpaceString(data.Background.Channel);
                backgroundSpectrumNode.AppendChild(backgroundLiveTimeNode);
                backgroundSpectrumNode.AppendChild(backgroundChannelNode);
                backgroundNode.AppendChild(backgroundClassNode);
                backgroundNode.AppendChild(backgroundStartNode);
                backgroundNode.AppendChild(backgroundRealTimeNode);
                backgroundNode.AppendChild(backgroundSpectrumNode);
                // The group element has only an id. Both measurements and AnalysisResults refer to
                // it through radMeasurementGroupReferences.
                XmlNode groupNode = document.CreateElement("RadMeasurementGroup");
                XmlAttribute groupIdAttribute = document.CreateAttribute("id");
                groupIdAttribute.Value = "RadMeasurementGroup-1";
                groupNode.Attributes.Append(groupIdAttribute);
                XmlNode analysisNode = document.CreateElement("AnalysisResults");
                XmlAttribute analysisIdAttribute = document.CreateAttribute("id");
                analysisIdAttribute.Value = "AnalysisResults-1";
                XmlAttribute analysisGroupAttribute = document.CreateAttribute("radMeasurementGroupReferences");
                analysisGroupAttribute.Value = "RadMeasurementGroup-1";
                analysisNode.Attributes.Append(analysisIdAttribute);
                analysisNode.Attributes.Append(analysisGroupAttribute);
                XmlNode nuclideResultsNode = document.CreateElement("NuclideAnalysisResults");
                // Writes one Nuclide per FoundIsotope, in list order, with the identified
                // indicator set to true and a fixed category text; dose rate and activity are not
                // written. An empty list still writes an empty NuclideAnalysisResults, which the
                // loader accepts as "no nuclides".
                foreach (FoundIsotope isotope in data.FoundIsotopes)
                {
                    XmlNode nuclideNode = document.CreateElement("Nuclide");
                    XmlNode identifiedNode = document.CreateElement("NuclideIdentifiedIndicator");
                    identifiedNode.InnerText = "true";
                    XmlNode nuclideNameNode = document.CreateElement("NuclideName");
                    nuclideNameNode.InnerText = isotope.FullName;
                    XmlNode nuclideTypeNode = document.CreateElement("NuclideType");
                    nuclideTypeNode.InnerText = isotope.Class;
                    XmlNode confidenceNode = document.CreateElement("NuclideIDConfidenceValue");
                    confidenceNode.InnerText = isotope.ConfidenceLevel.ToString();
                    XmlNode categoryNode = document.CreateElement("NuclideCategoryDescription");
                    categoryNode.InnerText = "Medium";
                    nuclideNode.AppendChild(identifiedNode);
                    nuclideNode.AppendChild(nuclideNameNode);
                    nuclideNode.AppendChild(nuclideTypeNode);
                    nuclideNode.AppendChild(confidenceNode);
                    nuclideNode.AppendChild(categoryNode);
                    nuclideResultsNode.AppendChild(nuclideNode);
                }
                analysisNode.AppendChild(nuclideResultsNode);
                // The root's children are appended here in the order they appear in the file;
                // nothing is attached to the document before this point.
                rootNode.AppendChild(creatorNameNode);
                rootNode.AppendChild(instrumentInfoNode);
                rootNode.AppendChild(gammaDetectorNode);
                rootNode.AppendChild(neutronDetectorNode);
                rootNode.AppendChild(calibrationNode);
                rootNode.AppendChild(foregroundNode);
                rootNode.AppendChild(backgroundNode);
                rootNode.AppendChild(groupNode);
                rootNode.AppendChild(analysisNode);
                document.AppendChild(rootNode);
                // Save runs only after the whole tree is built, so a failure while building leaves
                // any existing file at path untouched.
                document.Save(path);
                return true;
            }
            catch (Exception)
            {
                // Every exception ends here as false, and the cause is not kept.
                return false;
            }
        }

        /// <summary>
        /// Builds the same RadInstrumentData tree as saveEventLogXML but returns its markup as a
        /// string instead of saving it. It differs only in the creator-name text and the
        /// NuclideCategoryDescription text. It has no try, so a null Background, Spectrum or
        /// SpectrumInfo throws to the caller.
        /// </summary>
        public string getXMLContent(EventLog data)
        {
            // Same whole-hour offset rule as saveEventLogXML: the minutes of the local offset are
            // dropped.
            TimeSpan utcOffset = TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow);
            string offsetText = "";
            if (utcOffset.Hours >= 0)
            {
                offsetText = string.Format("+{0:00}:00", utcOffset.Hours);
            }
            else
            {
                offsetText = string.Format("{0:00}:00", utcOffset.Hours);
            }
            XmlDocument document = new XmlDocument();
            document.CreateXmlDeclaration("1.0", "UTF-8", "");
            XmlNode rootNode = document.CreateElement("RadInstrumentData");
            XmlAttribute schemaLocationAttribute = document.CreateAttribute("xsi:schemaLocation");
            schemaLocationAttribute.Value = "http://physics.nist.gov/N42/2011/N42 https://www.nist.gov/document/n42xsd";
            XmlAttribute xsiAttribute = document.CreateAttribute("xmlns:xsi");
            xsiAttribute.Value = "http://www.w3.org/2001/XMLSchema-instance";
            XmlAttribute xmlnsAttribute = document.CreateAttribute("xmlns");
            xmlnsAttribute.Value = "http://physics.nist.gov/N42/2011/N42";
            // A new GUID is made on every call, so two strings for the same log differ in
            // n42DocUUID.
            string docUuid = Guid.NewGuid().ToString();
            XmlAttribute uuidAttribute = document.CreateAttribute("n42DocUUID");
            uuidAttribute.Value = docUuid;
            rootNode.Attributes.Append(schemaLocationAttribute);
            rootNode.Attributes.Append(xsiAttribute);
            rootNode.Attributes.Append(xmlnsAttribute);
            rootNode.Attributes.Append(uuidAttribute);
            XmlNode creatorNameNode = document.CreateElement("RadInstrumentDataCreatorName");
            // This creator-name text is one of the two places where the output differs from
            // saveEventLogXML.
            creatorNameNode.InnerText = "SAM950";
            XmlNode instrumentInfoNode = document.CreateElement("RadInstrumentInformation");
            XmlAttribute instrumentIdAttribute = document.CreateAttribute("id");
            instrumentIdAttribute.Value = "radIns";
            instrumentInfoNode.Attributes.Append(instrumentIdAttribute);
            XmlNode manufacturerNode = document.CreateElement("RadInstrumentManufacturerName");
            manufacturerNode.InnerText = "RenvaRo Corp.";
            XmlNode identifierNode = document.CreateElement("RadInstrumentIdentifier");
            identifierNode.InnerText = data.EventInfo.InstrumentID;
            XmlNode modelNameNode = document.CreateElement("RadInstrumentModelName");
            modelNameNode.InnerText = data.EventInfo.InstrumentModel;
            XmlNode classCodeNode = document.CreateElement("RadInstrumentClassCode");
            classCodeNode.InnerText = "Radionuclide Identifier";
            instrumentInfoNode.AppendChild(manufacturerNode);
            instrumentInfoNode.AppendChild(identifierNode);
            instrumentInfoNode.AppendChild(modelNameNode);
            instrumentInfoNode.AppendChild(classCodeNode);
            XmlNode gammaDetectorNode = document.CreateElement("RadDetectorInformation");
            XmlAttribute gammaIdAttribute = document.CreateAttribute("id");
            gammaIdAttribute.Value = "Gamma";
            gammaDetectorNode.Attributes.Append(gammaIdAttribute);
            XmlNode gammaCategoryNode = document.CreateElement("RadDetectorCategoryCode");
            gammaCategoryNode.InnerText = "Gamma";
            XmlNode gammaKindNode = document.CreateElement("RadDetectorKindCode");
            gammaKindNode.InnerText = "Other";
            gammaDetectorNode.AppendChild(gammaCategoryNode);
            gammaDetectorNode.AppendChild(gammaKindNode);
            XmlNode neutronDetectorNode = document.CreateElement("RadDetectorInformation");
            XmlAttribute neutronIdAttribute = document.CreateAttribute("id");
            neutronIdAttribute.Value = "Neutron";
            neutronDetectorNode.Attributes.Append(neutronIdAttribute);
            XmlNode neutronCategoryNode = document.CreateElement("RadDetectorCategoryCode");
            neutronCategoryNode.InnerText = "Neutron";
            XmlNode neutronKindNode = document.CreateElement("RadDetectorKindCode");
            neutronKindNode.InnerText = "Other";
            neutronDetectorNode.AppendChild(neutronCategoryNode);
            neutronDetectorNode.AppendChild(neutronKindNode);
            XmlNode calibrationNode = document.CreateElement("EnergyCalibration");
            XmlAttribute calibrationIdAttribute = document.CreateAttribute("id");
            calibrationIdAttribute.Value = "EnergyCalibration-1";
            calibrationNode.Attributes.Append(calibrationIdAttribute);
            XmlNode coefficientNode = document.CreateElement("CoefficientValues");
            coefficientNode.InnerText = this.StringMgr.ArrToSpaceStringReverse(data.Spectrum.EnCalib_Quadratic.Coef, 3);
            calibrationNode.AppendChild(coefficientNode);
            XmlNode foregroundNode = document.CreateElement("RadMeasurement");
            XmlAttribute foregroundIdAttribute = document.CreateAttribute("id");
            foregroundIdAttribute.Value = "RadMeasurement-1";
            XmlAttribute foregroundGroupAttribute = document.CreateAttribute("radMeasurementGroupReferences");
            foregroundGroupAttribute.Value = "RadMeasurementGroup-1";
            foregroundNode.Attributes.Append(foregroundIdAttribute);
            foregroundNode.Attributes.Append(foregroundGroupAttribute);
            XmlNode foregroundClassNode = document.CreateElement("MeasurementClassCode");
            foregroundClassNode.InnerText = "Foreground";
            XmlNode foregroundStartNode = document.CreateElement("StartDateTime");
            foregroundStartNode.InnerText = data.EventInfo.DateTime.ToString("yyyy-MM-ddTHH:mm:ss") + offsetText;
            XmlNode foregroundRealTimeNode = document.CreateElement("RealTimeDuration");
            foregroundRealTimeNode.InnerText = string.Format("PT{0:N2}S", data.Spectrum.AcqTime);
            XmlNode foregroundSpectrumNode = document.CreateElement("Spectrum");
            XmlAttribute foregroundSpectrumIdAttribute = document.CreateAttribute("id");
            foregroundSpectrumIdAttribute.Value = "RadMeasurement-1-Spectrum-1";
            XmlAttribute foregroundDetectorAttribute = document.CreateAttribute("radDetectorInformationReference");
            foregroundDetectorAttribute.Value = "Gamma";
            XmlAttribute foregroundCalibrationAttribute = document.CreateAttribute("energyCalibrationReference");
            foregroundCalibrationAttribute.Value = "EnergyCalibration-1";
            foregroundSpectrumNode.Attributes.Append(foregroundSpectrumIdAttribute);
            foregroundSpectrumNode.Attributes.Append(foregroundDetectorAttribute);
            foregroundSpectrumNode.Attributes.Append(foregroundCalibrationAttribute);
            XmlNode foregroundLiveTimeNode = document.CreateElement("LiveTimeDuration");
            foregroundLiveTimeNode.InnerText = string.Format("PT{0:N3}S", data.EventInfo.LiveTime);
            XmlNode foregroundChannelNode = document.CreateElement("ChannelData");
            foregroundChannelNode.InnerText = this.StringMgr.ArrToSpaceString(data.Spectrum.Channel);
            foregroundSpectrumNode.AppendChild(foregroundLiveTimeNode);
            foregroundSpectrumNode.AppendChild(foregroundChannelNode);
            XmlNode grossCountsNode = document.CreateElement("GrossCounts");
            XmlAttribute grossCountsIdAttribute = document.CreateAttribute("id");
            grossCountsIdAttribute.Value = "RadMeasurement-1N";
            XmlAttribute grossCountsDetectorAttribute = document.CreateAttribute("radDetectorInformationReference");
            grossCountsDetectorAttribute.Value = "Neutron";
            grossCountsNode.Attributes.Append(grossCountsIdAttribute);
            grossCountsNode.Attributes.Append(grossCountsDetectorAttribute);
            XmlNode grossCountsLiveTimeNode = document.CreateElement("LiveTimeDuration");
            grossCountsLiveTimeNode.InnerText = string.Format("PT{0:N2}S", data.Spectrum.AcqTime);
            XmlNode countDataNode = document.CreateElement("CountData");
            countDataNode.InnerText = data.SpectrumInfo.AvgNeutron.ToString();
            grossCountsNode.AppendChild(grossCountsLiveTimeNode);
            grossCountsNode.AppendChild(countDataNode);
            XmlNode doseRateNode = document.CreateElement("DoseRate");
            XmlAttribute doseRateIdAttribute = document.CreateAttribute("id");
            doseRateIdAttribute.Value = "RadMeasurement-1D";
            XmlAttribute doseRateDetectorAttribute = document.CreateAttribute("radDetectorInformationReference");
            doseRateDetectorAttribute.Value = "Gamma";
            doseRateNode.Attributes.Append(doseRateIdAttribute);
            doseRateNode.Attributes.Append(doseRateDetectorAttribute);
            XmlNode doseRateValueNode = document.CreateElement("DoseRateValue");
            XmlAttribute unitsAttribute = document.CreateAttribute("units");
            unitsAttribute.Value = "uSv/h";
            doseRateValueNode.Attributes.Append(unitsAttribute);
            // AvgGamma 120 writes "0.12" here too; loadEventLogXML would scale it back to 120.
            doseRateValueNode.InnerText = (data.SpectrumInfo.AvgGamma / 1000.0).ToString();
            doseRateNode.AppendChild(doseRateValueNode);
            XmlNode stateNode = document.CreateElement("RadInstrumentState");
            XmlAttribute stateIdAttribute = document.CreateAttribute("id");
            stateIdAttribute.Value = "RadMeasurement-1-RadInstrumentState-1";
            XmlAttribute stateInstrumentAttribute = document.CreateAttribute("radInstrumentInformationReference");
            stateInstrumentAttribute.Value = "RadInstrument-1";
            stateNode.Attributes.Append(stateIdAttribute);
            stateNode.Attributes.Append(stateInstrumentAttribute);
            XmlNode stateVectorNode = document.CreateElement("StateVector");
            stateNode.AppendChild(stateVectorNode);
            XmlNode geoPointNode = document.CreateElement("GeographicPoint");
            stateVectorNode.AppendChild(geoPointNode);
            XmlNode latitudeNode = document.CreateElement("LatitudeValue");
            latitudeNode.InnerText = data.EventInfo.Coordinates.Latitude.ToString();
            XmlNode longitudeNode = document.CreateElement("LongitudeValue");
            longitudeNode.InnerText = data.EventInfo.Coordinates.Longitude.ToString();
            geoPointNode.AppendChild(latitudeNode);
            geoPointNode.AppendChild(longitudeNode);
            foregroundNode.AppendChild(foregroundClassNode);
            foregroundNode.AppendChild(foregroundStartNode);
            foregroundNode.AppendChild(foregroundRealTimeNode);
            foregroundNode.AppendChild(foregroundSpectrumNode);
            foregroundNode.AppendChild(grossCountsNode);
            foregroundNode.AppendChild(doseRateNode);
            foregroundNode.AppendChild(stateNode);
            XmlNode backgroundNode = document.CreateElement("RadMeasurement");
            XmlAttribute backgroundIdAttribute = document.CreateAttribute("id");
            backgroundIdAttribute.Value = "RadMeasurement-2";
            XmlAttribute backgroundGroupAttribute = document.CreateAttribute("radMeasurementGroupReferences");
            backgroundGroupAttribute.Value = "RadMeasurementGroup-1";
            backgroundNode.Attributes.Append(backgroundIdAttribute);
            backgroundNode.Attributes.Append(backgroundGroupAttribute);
            XmlNode backgroundClassNode = document.CreateElement("MeasurementClassCode");
            backgroundClassNode.InnerText = "Background";
            XmlNode backgroundStartNode = document.CreateElement("StartDateTime");
            backgroundStartNode.InnerText = data.Background.Date.ToString("yyyy-MM-ddTHH:mm:ss") + offsetText;
            XmlNode backgroundRealTimeNode = document.CreateElement("RealTimeDuration");
            backgroundRealTimeNode.InnerText = string.Format("PT{0:N2}S", data.Background.AcqTime);
            XmlNode backgroundSpectrumNode = document.CreateElement("Spectrum");
            XmlAttribute backgroundSpectrumIdAttribute = document.CreateAttribute("id");
            backgroundSpectrumIdAttribute.Value = "RadMeasurement-2-Spectrum-2";
            XmlAttribute backgroundDetectorAttribute = document.CreateAttribute("radDetectorInformationReference");
            backgroundDetectorAttribute.Value = "Gamma";
            XmlAttribute backgroundCalibrationAttribute = document.CreateAttribute("energyCalibrationReference");
            backgroundCalibrationAttribute.Value = "EnergyCalibration-1";
            backgroundSpectrumNode.Attributes.Append(backgroundSpectrumIdAttribute);
            backgroundSpectrumNode.Attributes.Append(backgroundDetectorAttribute);
            backgroundSpectrumNode.Attributes.Append(backgroundCalibrationAttribute);
            XmlNode backgroundLiveTimeNode = document.CreateElement("LiveTimeDuration");
            backgroundLiveTimeNode.InnerText = string.Format("PT{0:N2}S", data.Background.LiveTime);
            XmlNode backgroundChannelNode = document.CreateElement("ChannelData");
            backgroundChannelNode.InnerText = this.StringMgr.ArrToSpaceString(data.Background.Channel);
            backgroundSpectrumNode.AppendChild(backgroundLiveTimeNode);
            backgroundSpectrumNode.AppendChild(backgroundChannelNode);
            backgroundNode.AppendChild(backgroundClassNode);
            backgroundNode.AppendChild(backgroundStartNode);
            backgroundNode.AppendChild(backgroundRealTimeNode);
            backgroundNode.AppendChild(backgroundSpectrumNode);
            XmlNode groupNode = document.CreateElement("RadMeasurementGroup");
            XmlAttribute groupIdAttribute = document.CreateAttribute("id");
            groupIdAttribute.Value = "RadMeasurementGroup-1";
            groupNode.Attributes.Append(groupIdAttribute);
            XmlNode analysisNode = document.CreateElement("AnalysisResults");
            XmlAttribute analysisIdAttribute = document.CreateAttribute("id");
            analysisIdAttribute.Value = "AnalysisResults-1";
            XmlAttribute analysisGroupAttribute = document.CreateAttribute("radMeasurementGroupReferences");
            analysisGroupAttribute.Value = "RadMeasurementGroup-1";
            analysisNode.Attributes.Append(analysisIdAttribute);
            analysisNode.Attributes.Append(analysisGroupAttribute);
            XmlNode nuclideResultsNode = document.CreateElement("NuclideAnalysisResults");
            foreach (FoundIsotope isotope in data.FoundIsotopes)
            {
                XmlNode nuclideNode = document.CreateElement("Nuclide");
                XmlNode identifiedNode = document.CreateElement("NuclideIdentifiedIndicator");
                identifiedNode.InnerText = "true";
                XmlNode nuclideNameNode = document.CreateElement("NuclideName");
                nuclideNameNode.InnerText = isotope.FullName;
                XmlNode nuclideTypeNode = document.CreateElement("NuclideType");
                nuclideTypeNode.InnerText = isotope.Class;
                XmlNode confidenceNode = document.CreateElement("NuclideIDConfidenceValue");
                confidenceNode.InnerText = isotope.ConfidenceLevel.ToString();
                XmlNode categoryNode = document.CreateElement("NuclideCategoryDescription");
                // This category text is the other difference from saveEventLogXML, which writes
                // "Medium".
                categoryNode.InnerText = "IND";
                nuclideNode.AppendChild(identifiedNode);
                nuclideNode.AppendChild(nuclideNameNode);
                nuclideNode.AppendChild(nuclideTypeNode);
                nuclideNode.AppendChild(confidenceNode);
                nuclideNode.AppendChild(categoryNode);
                nuclideResultsNode.AppendChild(nuclideNode);
            }
            analysisNode.AppendChild(nuclideResultsNode);
            rootNode.AppendChild(creatorNameNode);
            rootNode.AppendChild(instrumentInfoNode);
            rootNode.AppendChild(gammaDetectorNode);
            rootNode.AppendChild(neutronDetectorNode);
            rootNode.AppendChild(calibrationNode);
            rootNode.AppendChild(foregroundNode);
            rootNode.AppendChild(backgroundNode);
            rootNode.AppendChild(groupNode);
            rootNode.AppendChild(analysisNode);
            document.AppendChild(rootNode);
            // InnerXml returns the markup of the document's children, here the single root
            // element, as one string.
            return document.InnerXml;
        }

        /// <summary>
        /// Does nothing, so disposing the object from GetInstance leaves it usable by every later
        /// caller.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
