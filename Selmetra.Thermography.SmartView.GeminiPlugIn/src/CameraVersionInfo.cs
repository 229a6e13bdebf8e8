/*
 * Holds component version strings keyed by component name and exposes some of them as parsed
 * VersionInfo values. VersionInfo splits a dotted string into three short numbers when it can, and
 * otherwise keeps only the text. Compare checks the numbers when both sides parsed and falls back
 * to comparing text otherwise. Its result is negative when the first argument is the newer one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace BriviFen.Models.Default
{
    /// <summary>
    /// stores all component version info
    /// </summary>
    public class CameraVersionInfo
    {
        /// <summary>
        /// May be null; ToString then returns an empty string and every component property returns
        /// null.
        /// </summary>
        Dictionary<string, string> _versions;
        protected CameraVersionInfo()
        {

        }
        /// <summary>
        /// Stores the given dictionary reference, so later changes to it show through Versions and
        /// the properties.
        /// </summary>
        public static CameraVersionInfo New(Dictionary<string, string> versions)
        {
            return new CameraVersionInfo { _versions = versions };
        }
        /// <summary>
        /// gets all components versions
        /// </summary>
        public Dictionary<string, string> Versions { get => _versions; set => _versions = value; }
        /// <summary>
        /// gets all components versions as string
        /// </summary>
        /// <returns>versions as string</returns>
        public override string ToString()
        {
            // Writes one "key : value" line per entry, in the dictionary's enumeration order.
            if (_versions != null)
            {
                var sb = new StringBuilder();
                foreach (var key in _versions.Keys)
                {
                    sb.AppendFormat("{0} : {1}", key, _versions[key]);
                    sb.AppendLine();
                }
                return sb.ToString();
            }
            return "";
        }

        /// <summary>
        /// Builds a new VersionInfo from the "SOC" entry on every read, or returns null when the
        /// entry is missing; the other component properties follow the same pattern with their own
        /// keys.
        /// </summary>
        public VersionInfo SOCVersion
        {
            get
            {
                if (_versions != null)
                {
                    var key = "SOC";
                    if (_versions.ContainsKey(key))
                    {
                        return VersionInfo.New(_versions[key]);
                    }

                }
                return null;
            }
        }

        public VersionInfo VideoFPGAVersion
        {
            get
            {
                if (_versions != null)
                {
                    var key = "VIDEO FPGA";
                    if (_versions.ContainsKey(key))
                    {
                        return VersionInfo.New(_versions[key]);
                    }

                }
                return null;
            }
        }

        public VersionInfo EngineFPGAVersion
        {
            get
            {
                if (_versions != null)
                {
                    var key = "ENGINE FPGA";
                    if (_versions.ContainsKey(key))
                    {
                        return VersionInfo.New(_versions[key]);
                    }

                }
                return null;
            }
        }

        public VersionInfo EngineNIOSVersion
        {
            get
            {
                if (_versions != null)
                {
                    var key = "ENGINE NIOS";
                    if (_versions.ContainsKey(key))
                    {
                        return VersionInfo.New(_versions[key]);
                    }

                }
                return null;
            }
        }

        public VersionInfo VLCMVersion
        {
            get
            {
                if (_versions != null)
                {
                    var key = "VLCM VERSION";
                    if (_versions.ContainsKey(key))
                    {
                        return VersionInfo.New(_versions[key]);
                    }

                }
                return null;
            }
        }



    }


    public class VersionInfo
    {
        short _major, _mid, _minor;
        /// <summary>
        /// True when Compare may use the three numbers; set by the numeric factory or by a dotted
        /// string of one to three parts.
        /// </summary>
        bool _verionNumbersKnown;
        /// <summary>
        /// Empty for versions built from numbers, which makes the text fallback in Compare skip
        /// them.
        /// </summary>
        string _versionString = string.Empty;
        public short Major => _major;

        public short Mid => _mid;

        public short Minor => _minor;

        protected VersionInfo()
        {

        }
        public static VersionInfo New(short major, short mid, short minor)
        {
            return new VersionInfo
            {
                _major = major,
                _mid = mid,
                _minor = minor,
                _verionNumbersKnown = true
            };
        }
        /// <summary>
        /// A string containing "," or "PLT" keeps only its text. Otherwise the dot-separated parts
        /// become the numbers, with missing parts left at 0, so "2.5" gives 2.5.0.
        /// </summary>
        public static VersionInfo New(string compositeHexValue)
        {
            var versionInfo = new VersionInfo();
            versionInfo._versionString = compositeHexValue;

            if (!compositeHexValue.Contains(",") && !compositeHexValue.Contains("PLT"))
            {
                string[] verionArray = null;
                try
                {
                    verionArray = compositeHexValue.Split('.');
                }
                catch
                {

                }
                if (verionArray.Length > 0 && verionArray.Length <= 3)
                {
                    short major = 0, mid = 0, minor = 0;
                    if (verionArray.Length > 0)
                    {
                        try
                        {
                            // A part that cannot be parsed as a short stays 0 while the numbers
                            // still count as known. For example, "1.x.3" gives 1.0.3, and
                            // "1.70000" gives 1.0.0 because of overflow.
                            major = short.Parse(verionArray[0]);
                        }
                        catch
                        {

                        }
                    }

                    if (verionArray.Length > 1)
                    {
                        try
                        {
                            mid = short.Parse(verionArray[1]);
                        }
                        catch
                        {

                        }
                    }

                    if (verionArray.Length > 2)
                    {
                        try
                        {
                            minor = short.Parse(verionArray[2]);
                        }
                        catch
                        {

                        }
                    }


                    versionInfo._major = major;
                    versionInfo._mid = mid;
                    versionInfo._minor = minor;
                    versionInfo._verionNumbersKnown = true;
                }
            }

            return versionInfo;
        }
        /// <summary>
        /// Returns -1 when v1 is newer, 0 when equal and 1 when v1 is older or neither side can be
        /// compared. For example, Compare(2.1.0, 2.0.5) gives -1 because the mids differ (1 &gt;
        /// 0).
        /// </summary>
        public static int Compare(VersionInfo v1, VersionInfo v2)
        {
            // This default covers the case where v1's numbers are lower, such as 1.0.0 against
            // 1.0.1. It also covers the case where either side has neither usable numbers nor
            // text.
            int retVal = 1;
            if (v1._verionNumbersKnown && v2._verionNumbersKnown)
            {
                if (v1.Major > v2.Major)
                {
                    retVal = -1;
                }
                else if (v1.Major == v2.Major)
                {
                    if (v1.Mid > v2.Mid)
                    {
                        retVal = -1;
                    }
                    else if (v1.Mid == v2.Mid)
                    {
                        if (v1.Minor > v2.Minor)
                        {
                            retVal = -1;
                        }
                        else if (v1.Minor == v2.Minor)
                        {
                            retVal = 0;
                        }
                    }
                }
            }
            else if (v1._versionString != string.Empty && v2._versionString != string.Empty)
            {
                // Used when either side lacks numbers; this is a culture-based text comparison
                // with the same sign convention as the numeric branch.
                retVal = Math.Sign(string.Compare(v2._versionString, v1._versionString));
            }

            return retVal;
        }

    }
}
