/*
 * Loads satellite orbital elements from a three-line-element text file and a fixed-column
 * satellite catalog under StreamingAssets, and indexes them for the rest of the scene. Start reads
 * the element file on the main thread, then ParseTLEData hands the work to a worker thread. That
 * thread fills the shared lists and dictionaries and sets parseCompleteFlag as its last step.
 * Update, on the main thread, sees the flag, fires onDataLoadDone and joins the thread. Readers
 * should treat the collections as complete only after that callback.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;
using Vallero.OrbitTools;

public class STARSatelliteData : MonoBehaviour
{
    /// <summary>
    /// Holds every distinct satellite in parse order; the int values in the category lists below
    /// and in satelliteIndexDictionary are positions in this list.
    /// </summary>
    [HideInInspector]
    public List<Satellite> satelliteList = new();
    [HideInInspector]
    public Dictionary<string, Satellite> satelliteIdDictionary = new();
    [HideInInspector]
    public Dictionary<Satellite, int> satelliteIndexDictionary = new();

    [HideInInspector]
    public List<int> leoList = new();
    [HideInInspector]
    public List<int> meoList = new();
    [HideInInspector]
    public List<int> heoList = new();
    [HideInInspector]
    public List<int> geoList = new();

    [HideInInspector]
    public List<int> issList = new();
    [HideInInspector]
    public List<int> sciList = new();
    [HideInInspector]
    public List<int> starlinkList = new();

    /// <summary>
    /// Compared by exact string equality with each satellite's NORAD id, so entries must match the
    /// id text as the Tle parser yields it.
    /// </summary>
    public string[] issIdArray;
    public string[] sciIdArray;

    [HideInInspector]
    public string[] tleData;
    string tleFilePath;
    string satCatFilePath;

    Thread parseThread;
    /// <summary>
    /// Written by the worker thread as its final action and polled by Update; it is the only signal
    /// that the collections are filled.
    /// </summary>
    bool parseCompleteFlag;

    WgsModel wgsModel = new Wgs84();

    [HideInInspector]
    public bool isParsing;

    [HideInInspector]
    public List<SatCatData> satCatDataList = new();
    [HideInInspector]
    public Dictionary<string, SatCatData> satCatDataDict = new();

    [HideInInspector]
    public List<string> noradIdList = null;

    public delegate void OnDataLoadDone();
    public OnDataLoadDone onDataLoadDone;

    public static STARSatelliteData Instance;
    private void Awake()
    {
        Instance = this;
    }
    void Start()
    {
        ParseTLE();
    }

    void Update()
    {
        // The flag is cleared before the callback runs so that each completed parse fires
        // onDataLoadDone once. Join returns promptly because the flag is the worker's last write.
        if (parseCompleteFlag)
        {
            parseCompleteFlag = false;
            if (onDataLoadDone != null)
            {
                onDataLoadDone();
            }
            parseThread.Join();
            parseThread = null;
            isParsing = false;
        }
    }

    void ParseTLE()
    {

        string filename = "3le.txt";
        var subdir = Path.Combine("TLE", filename);
        tleFilePath = Path.Combine(Application.streamingAssetsPath, subdir);

        filename = "satcat.txt";
        subdir = Path.Combine("SatCat", filename);
        satCatFilePath = Path.Combine(Application.streamingAssetsPath, subdir);

        // If the element file is absent, tleData stays as it was and no thread starts, so
        // parseCompleteFlag is never set and onDataLoadDone never fires.
        if (File.Exists(tleFilePath))
            {
                tleData = File.ReadAllLines(tleFilePath);
            }
            if (tleData != null && tleData.Length > 0)
            {
                ParseTLEData();
            }
    }

    /// <summary>
    /// Requires tleData to be non-null, because the worker reads its Length without a check;
    /// ParseTLE tests this, but direct callers must do so themselves.
    /// </summary>
    public void ParseTLEData()
    {

        // Each call starts a new thread. The lists are appended to, not cleared, and satellites
        // whose NORAD id is already known are skipped. isParsing is raised here, before the
        // thread runs, so that a caller waiting on it cannot start a second parse meanwhile.
        isParsing = true;
        parseThread = new Thread(new ThreadStart(ParseTLEThread));
        parseThread.Start();
    }

    private void ParseTLEThread()
    {
        Debug.Log("ParseTLEThread() started");
        isParsing = true;
        if (tleData.Length > 0)
        {
            for (int i = 0; i < tleData.Length; i += 3)
            {
                if (i + 3 <= tleData.Length)
                {
                    // A group with any empty line is skipped whole, and the step stays at three,
                    // so later groups keep their original alignment.
                    if (!string.IsNullOrEmpty(tleData[i]) && !string.IsNullOrEmpty(tleData[i + 1]) && !string.IsNullOrEmpty(tleData[i + 2]))
                    {
                        string satName = tleData[i];

                        // Names in the three-line format carry a leading "0 " marker; Substring(2)
                        // removes both characters, so "0 ISS (ZARYA)" becomes "ISS (ZARYA)".
                        if (satName[0] == '0')
                        {
                            satName = tleData[i].Substring(2);
                        }

                        string tle1 = tleData[i + 1];
                        string tle2 = tleData[i + 2];

                        // Any exception thrown while building the Tle or Satellite, or while
                        // classifying it, is swallowed, and the loop moves on to the next group.
                        try
                        {
                            Satellite sat = new Satellite(new Tle(satName, tle1, tle2), wgsModel);

                            if (sat != null)
                            {
                                noradIdList?.Add(sat.Orbit.SatNoradId);

                                // A NORAD id seen in an earlier group or an earlier parse is
                                // skipped, so the first occurrence wins and repeated calls add
                                // only new satellites.
                                if (!satelliteIdDictionary.ContainsKey(sat.Orbit.SatNoradId))
                                {
                                    int index = satelliteList.Count;
                                    satelliteList.Add(sat);
                                    satelliteIdDictionary.Add(sat.Orbit.SatNoradId, sat);
                                    satelliteIndexDictionary.Add(sat, index);

                                    // The orbit classes are exclusive and tested in order, LEO,
                                    // MEO, then GEO. Anything matching none of them falls through
                                    // to heoList, whatever IsHEO would return.
                                    if (IsLEO(sat))
                                    {
                                        leoList.Add(index);
                                    }
                                    else if (IsMEO(sat))
                                    {
                                        meoList.Add(index);
                                    }
                                    else if (IsGEO(sat))
                                    {
                                        geoList.Add(index);
                                    }
                                    else
                                    {
                                        heoList.Add(index);
                                    }

                                    // The ISS, science and Starlink tags are independent of the
                                    // orbit class and of each other, so one index can appear in
                                    // several of these lists.
                                    if (IsISS(sat))
                                    {
                                        issList.Add(index);
                                    }

                                    if (IsSCI(sat))
                                    {
                                        sciList.Add(index);
                                    }

                                    if (IsStarlink(sat))
                                    {
                                        starlinkList.Add(index);
                                    }

                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
        }
        Debug.Log("Satellite Count=" + satelliteList.Count.ToString());



        // The catalog is read on the first parse only; later calls keep the list and dictionary
        // already built.
        if (satCatDataList.Count == 0)
        {
            string path = satCatFilePath;

            if (File.Exists(path))
            {
                string[] lines = File.ReadAllLines(path);

                if (lines.Length > 0)
                {
                    // Columns are fixed. A line shorter than 132 characters, such as a blank one,
                    // is skipped; each NORAD id must be unique, or Dictionary.Add throws here,
                    // outside any try.
                    for (int i = 0; i < lines.Length; i++)
                    {
                        if (lines[i].Length < 132)
                        {
                            continue;
                        }
                        // Fields are raw substrings cut at fixed columns, so padding spaces
                        // remain; noradId is five characters and serves as the dictionary key
                        // below.
                        SatCatData data = new()
                        {
                            internationalDesignator = lines[i].Substring(0, 11),
                            noradId = lines[i].Substring(13, 5),
                            multipleNameFlag = lines[i][19],
                            payloadFlag = lines[i][20],
                            operationalStatus = lines[i][21],
                            satelliteName = lines[i].Substring(23, 24),
                            ownership = lines[i].Substring(49, 5),
                            launchDate = lines[i].Substring(56, 10),
                            launchSite = lines[i].Substring(68, 5),
                            decayDate = lines[i].Substring(75, 10),
                            orbitalPeriod = lines[i].Substring(87, 7),
                            inclination = lines[i].Substring(96, 6),
                            apogeeAltitude = lines[i].Substring(103, 7),
                            perigeeAltitude = lines[i].Substring(111, 6),
                            radarCrossSection = lines[i].Substring(119, 8),
                            orbitalStatusCode = lines[i].Substring(129, 3)
                        };

                        satCatDataList.Add(data);

                        satCatDataDict.Add(data.noradId, data);
                    }
                }
                Debug.Log("Catalog Count=" + satCatDataList.Count.ToString());
            }
        }
        parseCompleteFlag = true;
    }

    bool IsLEO(Satellite sat)
    {
        // Example: a perigee of 400 with eccentricity 0.0005 is LEO, while a perigee of 400 with
        // eccentricity 0.7 fails here and is tested as MEO and GEO next.
        return (sat.Orbit.Perigee < 2000 && sat.Orbit.Eccentricity < 0.25);
    }
    bool IsMEO(Satellite sat)
    {
        // Both period bounds are inclusive; a 720-minute near-circular orbit falls in this band.
        return (sat.Orbit.Period.TotalMinutes >= 240 && sat.Orbit.Period.TotalMinutes <= 800 && sat.Orbit.Eccentricity < 0.25);
    }
    bool IsHEO(Satellite sat)
    {
        return (sat.Orbit.Perigee > 2000 && sat.Orbit.Eccentricity > 0.25);
    }
    bool IsGEO(Satellite sat)
    {
        // Example: a period of 1436 minutes, eccentricity 0.0002 and inclination 0.1 pass all four
        // tests; an inclination of 40 sends the same orbit to heoList.
        return (sat.Orbit.Period.TotalMinutes >= 1300 && sat.Orbit.Period.TotalMinutes < 1800 && sat.Orbit.Eccentricity < 0.25 && sat.Orbit.Inclination < 35.0);
    }
    bool IsISS(Satellite sat)
    {
        // Linear scan of the inspector array; the array must be assigned, or the Length access
        // throws inside the caller's try and that satellite is dropped after it has already been
        // added to the main collections.
        for (int i = 0; i < issIdArray.Length; i++)
        {
            if (sat.Orbit.SatNoradId.Equals(issIdArray[i]))
            {
                return true;
            }
        }
        return false;
    }
    bool IsSCI(Satellite sat)
    {
        for (int i = 0; i < sciIdArray.Length; i++)
        {
            if (sat.Orbit.SatNoradId.Equals(sciIdArray[i]))
            {
                return true;
            }
        }
        return false;
    }
    bool IsStarlink(Satellite sat)
    {
        // The match is case-sensitive and can fall anywhere in the name, so "STARLINK-1007"
        // matches but "Starlink" does not.
        return sat.Name.Contains("STARLINK");
    }

    /// <summary>
    /// Holds one catalog row as text only; no field is trimmed or converted to a number or date.
    /// </summary>
    public class SatCatData
    {
        public string internationalDesignator;
        public string noradId;
        public char multipleNameFlag;
        public char payloadFlag;
        public char operationalStatus;
        public string satelliteName;
        public string ownership;
        public string launchDate;
        public string launchSite;
        public string decayDate;
        public string orbitalPeriod;
        public string inclination;
        public string apogeeAltitude;
        public string perigeeAltitude;
        public string radarCrossSection;
        public string orbitalStatusCode;
    }
}
