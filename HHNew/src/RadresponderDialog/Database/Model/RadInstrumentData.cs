/*
 * Maps an N42 radiation instrument data document for XmlSerializer. RadInstrumentData is the root
 * and holds instrument and detector descriptions, one energy calibration, the measurements and the
 * nuclide analysis results. Every element is bound in the N42 namespace, while all attributes
 * except xsi carry no namespace. Parts refer to each other by string ids: a spectrum names its
 * detector and calibration, and measurements and analysis results name a measurement group. The
 * serializer does not check that these references resolve, and most values stay text, so numbers,
 * codes and durations pass through as written.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace RadresponderDialog.Database.Model
{

    /// <summary>
    /// Describes the instrument; its id is what RadInstrumentState points to. XmlRoot applies only
    /// when this class is serialized on its own; as a child, the property's XmlElement sets the
    /// name.
    /// </summary>
    [XmlRoot(ElementName = "RadInstrumentInformation", Namespace = "http://physics.nist.gov/N42/2011/N42")]
    public class RadInstrumentInformation
    {
        [XmlElement(ElementName = "RadInstrumentManufacturerName", Namespace = "http://physics.nist.gov/N42/2011/N42")]
        public string RadInstrumentManufacturerName { get; set; }
        [XmlElement(ElementName = "RadInstrumentIdentifier", Namespace = "http://physics.nist.gov/N42/2011/N42")]
        public string RadInstrumentIdentifier { get; set; }
        [XmlElement(ElementName = "RadInstrumentModelName", Namespace = "http://physics.nist.gov/N42/2011/N42")]
        public string RadInstrumentModelName { get; set; }
        [XmlElement(ElementName = "RadInstrumentClassCode", Namespace = "http://physics.nist.gov/N42/2011/N42")]
        public string RadInstrumentClassCode { get; set; }
        [XmlAttribute(AttributeName = "id")]
        public string Id { get; set; }
    }

    /// <summary>
    /// One entry per detector. The root keeps these in a list, and spectra, gross counts and dose
    /// rates point back to one of them by id.
    /// </summary>
    [XmlRoot(ElementName = "RadDetectorInformation", Namespace = "http://physics.nist.gov/N42/2011/N42")]
    public class RadDetectorInformation
    {
        [XmlElement(ElementName = "RadDetectorCategoryCode", Namespace = "http://physics.nist.gov/N42/2011/N42")]
        public string RadDetectorCategoryCode { get; set; }
        [XmlElement(ElementName = "RadDetectorKindCode", Namespace = "http://physics.nist.gov/N42/2011/N42")]
        public string RadDetectorKindCode { get; set; }
        [XmlAttribute(AttributeName = "id")]
        public string Id { get; set; }
    }

    /// <summary>
    /// The coefficients stay one string, so splitting them into numbers is left to the caller;
    /// spectra link here by id.
    /// </summary>
    [XmlRoot(ElementName = "EnergyCalibration", Namespace = "http://physics.nist.gov/N42/2011/N42")]
    public class EnergyCalibration
    {
        [XmlElement(ElementName = "CoefficientValues", Namespace = "http://physics.nist.gov/N42/2011/N42")]
        public string CoefficientValues { get; set; }
        [XmlAttribute(AttributeName = "id")]
        public string Id { get; set; }
    }

    /// <summary>
    /// Channel counts stay a single string and are not parsed during deserialization. The two
    /// reference attributes must match the id of a detector and the id of the energy calibration.
    /// </summary>
    [XmlRoot(ElementName = "Spectrum", Namespace = "http://physics.nist.gov/N42/2011/N42")]
    public class Spectrum
    {
        /// <summary>
        /// Kept as text, so the duration is neither checked nor converted.
        /// </summary>
        [XmlElement(ElementName = "LiveTimeDuration", Namespace = "http://physics.nist.gov/N42/2011/N42")]
        public string LiveTimeDuration { get; set; }
        [XmlElement(ElementName = "ChannelData", Namespace = "http://physics.nist.gov/N42/2011/N42")]
        public string ChannelData { get; set; }
        [XmlAttribute(AttributeName = "id")]
        public string Id { get; set; }
        [XmlAttribute(AttributeName = "radDetectorInformationReference")]
        public string RadDetectorInformationReference { get; set; }
        [XmlAttribute(AttributeName = "energyCalibrationReference")]
        public string EnergyCalibrationReference { get; set; }
    }

    /// <summary>
    /// Total counts for one detector, linked to it by id.
    /// </summary>
    [XmlRoot(ElementName = "GrossCounts", Namespace = "http://physics.nist.gov/N42/2011/N42")]
    public class GrossCounts
    {
        [XmlElement(ElementName = "LiveTimeDuration", Namespace = "http://physics.nist.gov/N42/2011/N42")]
        public string LiveTimeDuration { get; set; }
        [XmlElement(ElementName = "CountData", Namespace = "http://physics.nist.gov/N42/2011/N42")]
        public string CountData { get; set; }
        [XmlAttribute(AttributeName = "id")]
        public string Id { get; set; }
        [XmlAttribute(AttributeName = "radDetectorInformationReference")]
        public string RadDetectorInformationReference { get; set; }
    }

    /// <summary>
    /// The element text is the dose value and units is an attribute. Because Text is a double, text
    /// that is not a valid xs:double makes deserialization fail.
    /// </summary>
    [XmlRoot(ElementName = "DoseRateValue", Namespace = "http://physics.nist.gov/N42/2011/N42")]
    public class DoseRateValue
    {
        [XmlAttribute(AttributeName = "units")]
        public string Units { get; set; }
        [XmlText]
        public double Text { get; set; }
    }

    /// <summary>
    /// Wraps one dose value for one detector.
    /// </summary>
    [XmlRoot(ElementName = "DoseRate", Namespace = "http://physics.nist.gov/N42/2011/N42")]
    public class DoseRate
    {
        [XmlElement(ElementName = "DoseRateValue", Namespace = "http://physics.nist.gov/N42/2011/N42")]
        public DoseRateValue DoseRateValue { get; set; }
        [XmlAttribute(AttributeName = "id")]
        public string Id { get; set; }
        [XmlAttribute(AttributeName = "radDetectorInformationReference")]
        public string RadDetectorInformationReference { get; set; }
    }

    /// <summary>
    /// Latitude and longitude are strings, so no range or format is checked.
    /// </summary>
    [XmlRoot(ElementName = "GeographicPoint", Namespace = "http://physics.nist.gov/N42/2011/N42")]
    public class GeographicPoint
    {
        [XmlElement(ElementName = "LatitudeValue", Namespace = "http://physics.nist.gov/N42/2011/N42")]
        public string LatitudeValue { get; set; }
        [XmlElement(ElementName = "LongitudeValue", Namespace = "http://physics.nist.gov/N42/2011/N42")]
        public string LongitudeValue { get; set; }
    }

    [XmlRoot(ElementName = "StateVector", Namespace = "http://physics.nist.gov/N42/2011/N42")]
    public class StateVector
    {
        [XmlElement(ElementName = "GeographicPoint", Namespace = "http://physics.nist.gov/N42/2011/N42")]
        public GeographicPoint GeographicPoint { get; set; }
    }

    /// <summary>
    /// Position for a measurement, nested as RadInstrumentState, then StateVector, then
    /// GeographicPoint; the state links to the instrument by id.
    /// </summary>
    [XmlRoot(ElementName = "RadInstrumentState", Namespace = "http://physics.nist.gov/N42/2011/N42")]
    public class RadInstrumentState
    {
        [XmlElement(ElementName = "StateVector", Namespace = "http://physics.nist.gov/N42/2011/N42")]
        public StateVector StateVector { get; set; }
        [XmlAttribute(AttributeName = "id")]
        public string Id { get; set; }
        [XmlAttribute(AttributeName = "radInstrumentInformationReference")]
        public string RadInstrumentInformationReference { get; set; }
    }

    /// <summary>
    /// In this model one measurement holds at most one spectrum, one gross count and one dose rate.
    /// It names its group through radMeasurementGroupReferences.
    /// </summary>
    [XmlRoot(ElementName = "RadMeasurement", Namespace = "http://physics.nist.gov/N42/2011/N42")]
    public class RadMeasurement
    {
        [XmlElement(ElementName = "MeasurementClassCode", Namespace = "http://physics.nist.gov/N42/2011/N42")]
        public string MeasurementClassCode { get; set; }
        /// <summary>
        /// The only typed date here: XmlSerializer reads it as xs:dateTime, so malformed text fails
        /// deserialization.
        /// </summary>
        [XmlElement(ElementName = "StartDateTime", Namespace = "http://physics.nist.gov/N42/2011/N42")]
        public System.DateTime StartDateTime { get; set; }
        [XmlElement(ElementName = "RealTimeDuration", Namespace = "http://physics.nist.gov/N42/2011/N42")]
        public string RealTimeDuration { get; set; }
        [XmlElement(ElementName = "Spectrum", Namespace = "http://physics.nist.gov/N42/2011/N42")]
        public Spectrum Spectrum { get; set; }
        [XmlElement(ElementName = "GrossCounts", Namespace = "http://physics.nist.gov/N42/2011/N42")]
        public GrossCounts GrossCounts { get; set; }
        [XmlElement(ElementName = "DoseRate", Namespace = "http://physics.nist.gov/N42/2011/N42")]
        public DoseRate DoseRate { get; set; }
        [XmlElement(ElementName = "RadInstrumentState", Namespace = "http://physics.nist.gov/N42/2011/N42")]
        public RadInstrumentState RadInstrumentState { get; set; }
        [XmlAttribute(AttributeName = "id")]
        public string Id { get; set; }
        [XmlAttribute(AttributeName = "radMeasurementGroupReferences")]
        public string RadMeasurementGroupReferences { get; set; }
    }

    /// <summary>
    /// Carries only an id, which measurements and analysis results reference.
    /// </summary>
    [XmlRoot(ElementName = "RadMeasurementGroup", Namespace = "http://physics.nist.gov/N42/2011/N42")]
    public class RadMeasurementGroup
    {
        [XmlAttribute(AttributeName = "id")]
        public string Id { get; set; }
    }


    /// <summary>
    /// Every field is a string, including the identified indicator and the confidence value, so
    /// each passes through unconverted.
    /// </summary>
    [XmlRoot(ElementName = "Nuclide", Namespace = "http://physics.nist.gov/N42/2011/N42")]
    public class Nuclide
    {
        [XmlElement(ElementName = "NuclideIdentifiedIndicator", Namespace = "http://physics.nist.gov/N42/2011/N42")]
        public string NuclideIdentifiedIndicator { get; set; }
        [XmlElement(ElementName = "NuclideName", Namespace = "http://physics.nist.gov/N42/2011/N42")]
        public string NuclideName { get; set; }
        [XmlElement(ElementName = "NuclideType", Namespace = "http://physics.nist.gov/N42/2011/N42")]
        public string NuclideType { get; set; }
        [XmlElement(ElementName = "NuclideIDConfidenceValue", Namespace = "http://physics.nist.gov/N42/2011/N42")]
        public string NuclideIDConfidenceValue { get; set; }
        [XmlElement(ElementName = "NuclideCategoryDescription", Namespace = "http://physics.nist.gov/N42/2011/N42")]
        public string NuclideCategoryDescription { get; set; }
    }

    [XmlRoot(ElementName = "NuclideAnalysisResults", Namespace = "http://physics.nist.gov/N42/2011/N42")]
    public class NuclideAnalysisResults
    {
        /// <summary>
        /// Repeated Nuclide elements sit directly under NuclideAnalysisResults with no wrapper
        /// element, one list entry each.
        /// </summary>
        [XmlElement(ElementName = "Nuclide", Namespace = "http://physics.nist.gov/N42/2011/N42")]
        public List<Nuclide> Nuclide { get; set; }
    }

    [XmlRoot(ElementName = "AnalysisResults", Namespace = "http://physics.nist.gov/N42/2011/N42")]
    public class AnalysisResults
    {
        [XmlElement(ElementName = "NuclideAnalysisResults", Namespace = "http://physics.nist.gov/N42/2011/N42")]
        public NuclideAnalysisResults NuclideAnalysisResults { get; set; }
        [XmlAttribute(AttributeName = "id")]
        public string Id { get; set; }
        [XmlAttribute(AttributeName = "radMeasurementGroupReferences")]
        public string RadMeasurementGroupReferences { get; set; }
    }

    /// <summary>
    /// Document root. Lists marked XmlElement map to repeated sibling elements with no wrapper, so
    /// several RadDetectorInformation or RadMeasurement elements can appear directly under the
    /// root.
    /// </summary>
    [XmlRoot(ElementName = "RadInstrumentData", Namespace = "http://physics.nist.gov/N42/2011/N42")]
    public class RadInstrumentData
    {
        [XmlElement(ElementName = "RadInstrumentDataCreatorName", Namespace = "http://physics.nist.gov/N42/2011/N42")]
        public string RadInstrumentDataCreatorName { get; set; }
        [XmlElement(ElementName = "RadInstrumentInformation", Namespace = "http://physics.nist.gov/N42/2011/N42")]
        public RadInstrumentInformation RadInstrumentInformation { get; set; }
        [XmlElement(ElementName = "RadDetectorInformation", Namespace = "http://physics.nist.gov/N42/2011/N42")]
        public List<RadDetectorInformation> RadDetectorInformation { get; set; }
        [XmlElement(ElementName = "EnergyCalibration", Namespace = "http://physics.nist.gov/N42/2011/N42")]
        public EnergyCalibration EnergyCalibration { get; set; }
        [XmlElement(ElementName = "RadMeasurement", Namespace = "http://physics.nist.gov/N42/2011/N42")]
        public List<RadMeasurement> RadMeasurement { get; set; }
        [XmlElement(ElementName = "RadMeasurementGroup", Namespace = "http://physics.nist.gov/N42/2011/N42")]
        public RadMeasurementGroup RadMeasurementGroup { get; set; }
        [XmlElement(ElementName = "AnalysisResults", Namespace = "http://physics.nist.gov/N42/2011/N42")]
        public AnalysisResults AnalysisResults { get; set; }
        /// <summary>
        /// Has no namespace, so it matches an unprefixed schemaLocation attribute, not
        /// xsi:schemaLocation.
        /// </summary>
        [XmlAttribute(AttributeName = "schemaLocation")]
        public string SchemaLocation { get; set; }
        /// <summary>
        /// Placed in the namespace reserved for namespace declarations, so it stands for the
        /// xmlns:xsi declaration rather than an ordinary attribute.
        /// </summary>
        [XmlAttribute(AttributeName = "xsi", Namespace = "http://www.w3.org/2000/xmlns/")]
        public string Xsi { get; set; }
        [XmlAttribute(AttributeName = "xmlns")]
        public string Xmlns { get; set; }
        [XmlAttribute(AttributeName = "n42DocUUID")]
        public string N42DocUUID { get; set; }
    }
}
