/*
 * Resolves a latitude and longitude to a code string using data files under
 * StreamingAssets/CountryCode. DJIACUtil.transGPS scales coordinates to integers. getAreaCodeByGPS
 * first retests the last border that matched. It then loads a two-dimensional KD-tree of cities
 * from city_list_w.txt, takes the 100 nearest cities, and tests the borders of up to 30 distinct
 * ac values from per-value files. A hit gives RESULT_TYPE_POLYGON, and otherwise the nearest
 * city's ac gives RESULT_TYPE_NEAR_CITY. The tree and the last matching border stay in fields
 * across calls, so calls must not overlap; BRIRERELContryCodeContext serializes them with a lock.
 */
using System;
using System.IO;
using com.brirerel.pubmodule.areacode.wire;
using BRIREREL.Base.Service;
using UnityEngine;

namespace BRIREREL.Base.Service.Internal
{
    public class DJIACUtil
    {
        /// <summary>
        /// Scales degrees by 1,000,000 and truncates toward zero: 22.5 gives 22500000 and -1.5
        /// gives -1500000, and ±180 degrees stays well inside int range.
        /// </summary>
        public static int transGPS(float invalue)
        {
            return (int)(invalue * 1000000);
        }
    }

    /// <summary>
    /// type is RESULT_TYPE_POLYGON (0) when a border contained the point, or RESULT_TYPE_NEAR_CITY
    /// (1) for the nearest-city fallback.
    /// </summary>
    public class AreaCodeGetterResult
    {
        public int type;
        public string ac;

        public AreaCodeGetterResult(int type, string ac)
        {
            this.type = type;
            this.ac = ac;
        }
    }

    public class BRIRERELAreaCodeGetter
    {
        public BRIRERELAreaCodeGetter()
        {
            // The paths are read once here and kept in fields, which the lookup methods use later,
            // including from a worker thread.
            mStreamingAssetsPath = Application.streamingAssetsPath;
            mPersistentDataPath = Application.persistentDataPath;
            Debug.Log("CountryCode: mStreamingAssetsPath:" + Application.streamingAssetsPath);
            Debug.Log("CountryCode: mPersistentDataPath:" + Application.persistentDataPath);
        }
        public void AddFirmwareUpgradeCfgCallback(Action<AreaCodeGetterResult> action)
        {
            // Holds a single callback; a later call replaces the previous one.
            mGPSCountryCodeCallback = action;
        }

        public void RemoveFirmwareUpgradeCfgCallback()
        {
            mGPSCountryCodeCallback = null;
        }

        public AreaCodeGetterResult getAreaCodeByGPS(float latitude, float longitude)
        {
            BRIREREL.Foundations.Debuger.Log("CountryCode", "getAreaCodeByGPS:异步获取GPS国家码");
            int lat = DJIACUtil.transGPS(latitude);
            int lng = DJIACUtil.transGPS(longitude);
            return getAreaCodeByGPS(lat, lng);
        }
        /// <summary>
        /// Order: first the last matched border, then the borders of nearby cities, then the
        /// nearest of those cities as a fallback.
        /// </summary>
        private AreaCodeGetterResult getAreaCodeByGPS(int lat, int lng)
        {
            KdTree.KdTree<int, string> kdTree;
            // Retesting the cached border first lets repeated lookups inside the same region
            // return without the tree or any file read.
            if(mBorderLineRef != null)
            {
                DJIACBorderLineModel model = mBorderLineRef;
                if( model != null && getIsInByGPSAndBorderLine(lat, lng, mBorderLineRef))
                {
                    return new AreaCodeGetterResult(RESULT_TYPE_POLYGON, model.ac.ToUpper());
                }
            }
            // The tree is built on the first call only; readCityFileKD stores it in mKDTreeRef.
            if (mKDTreeRef == null)
            {
                string fileName = "city_list_w.txt";
                kdTree = readCityFileKD(fileName);
                if (kdTree == null)
                {
                    return null;
                }
            } else{
                kdTree = mKDTreeRef;
            }
            try
            {
                // Keys are {lng, -lat}, the same layout readCityFileKD uses when adding cities,
                // and the two must stay in step for distances to be measured on matching axes.
                KdTree.KdTreeNode<int, string>[] nodes = kdTree.GetNearestNeighbours(new int[] { lng, -lat }, INT_NUM_OF_NEAR_CITY);
                if (nodes == null)
                {
                    return null;
                }
                System.Collections.Generic.HashSet<String> checks = new System.Collections.Generic.HashSet<String>();
                // count grows only for values not seen before, so the limit of INT_NUM_OF_AREA
                // counts distinct ac values, not neighbours.
                int count = 0;
                int num = nodes.Length;
                if (num == 0)
                {
                    return null;
                }
                // 先用最近的点
                String ret = nodes[0].Value;
                // The loop runs from nearest to farthest, so nodes[0] is border-checked first.
                // Each area code's file is read at most once per call.
                for (int i = 0; i < num; i++)
                {
                    String ac = nodes[i].Value;
                    if (!checks.Contains(ac))
                    {
                        checks.Add(ac);
                        // Border files are looked up by the lowercase value, while results are
                        // returned uppercase.
                        String borderLrd = getBorderPathByAc(ac.ToLower());
                        if (getIsInByGPSAndAc(lat, lng, borderLrd))
                        {
                            return new AreaCodeGetterResult(RESULT_TYPE_POLYGON, ac.ToUpper());
                        }
                        count++;
                        if (count >= INT_NUM_OF_AREA)
                        {
                            break;
                        }
                    }
                }
                // When no border contains the point, the result is the nearest of the returned
                // cities.
                if (ret != null)
                {
                    return new AreaCodeGetterResult(RESULT_TYPE_NEAR_CITY, ret.ToUpper());
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Reads and deserializes the whole file with protobuf-net. A read or parse failure is
        /// logged and leaves an empty tree, and a city that fails to add is logged and skipped.
        /// </summary>
        private KdTree.KdTree<int, string> readCityFileKD(string filePath)
        {
            DJIACCityListModel model = null;
            try
            {
                byte[] msg = System.IO.File.ReadAllBytes(string.Format("{0}{1}{2}", mStreamingAssetsPath, "/CountryCode/", filePath));
                using (var ms = new MemoryStream(msg))
                {
                    model = ProtoBuf.Serializer.Deserialize<DJIACCityListModel>(ms);
                }
            }
            catch (Exception ex)
            {
                BRIREREL.Foundations.Debuger.Log("CountryCode", "readCityFileKD Error, filePath:{0}, Error:" + ex);
            }
            KdTree.KdTree<int, string> tree = new KdTree.KdTree<int, string>(2, new KdTree.Math.IntMath());
            int num = 0;
            if (model != null)
            {
                BRIREREL.Foundations.Debuger.Log("CountryCode", "readCityFileKD: Count = " + model.CityList.Count);
                foreach (DJIACCityModel m in model.CityList)
                {
                    num++;
                    try
                    {
                        tree.Add(new int[] { m.lng, -m.lat }, m.ac);
                    }
                    catch (Exception ex)
                    {
                        Debug.Log(ex);
                    }
                }
            }
            // The tree is cached even when empty, so a missing city file is not read again on
            // later calls.
            mKDTreeRef = tree;
            return tree;
        }

        /// <summary>
        /// The first matching check picks the base folder, always with a trailing slash: persistent
        /// data on mobile; streaming assets on the Windows player, in the editor and on the macOS
        /// player; and "c:/" when nothing matches.
        /// </summary>
        public String DataPath
        {
            get
            {
                if (Application.isMobilePlatform)
                {
                    return this.mPersistentDataPath + "/";
                }
                if (Application.platform == RuntimePlatform.WindowsPlayer)
                {
                    return this.mStreamingAssetsPath + "/";
                }
                if (Application.isEditor)
                {
                    return this.mStreamingAssetsPath + "/";
                }
                if (Application.platform == RuntimePlatform.OSXPlayer)
                {
                    return this.mStreamingAssetsPath + "/";
                }
                if (Application.platform == RuntimePlatform.OSXEditor)
                {
                    int count = Application.dataPath.LastIndexOf('/');
                    return Application.dataPath.Substring(0, count + 1);
                }
                return "c:/";
            }
        }

        private String getBorderPathByAc(String ac)
        {
            // Builds <streaming assets>/CountryCode/ac/{value}_w.txt; the caller lowercases first,
            // so "XX" becomes xx_w.txt.
            return string.Format(mStreamingAssetsPath + "/CountryCode/ac/{0}_w.txt", ac);
        }



        /// <summary>
        /// A missing or unreadable border file gives false, so that value is counted and the search
        /// moves on to the next one.
        /// </summary>
        private bool getIsInByGPSAndAc(int latitude, int longitude, String path)
        {
            DJIACBorderLineModel model = null;
            try
            {
                byte[] msg = System.IO.File.ReadAllBytes(path);
                using (var ms = new MemoryStream(msg))
                {
                    model = ProtoBuf.Serializer.Deserialize<DJIACBorderLineModel>(ms);
                    BRIREREL.Foundations.Debuger.Log("CountryCode", "getIsInByGPSAndAc:" + model.polygonList.Count);
                }
            }
            catch (Exception ex)
            {
                BRIREREL.Foundations.Debuger.LogFormat("CountryCode", "getIsInByGPSAndAc Error, lat:{0}, lng:{1}, path:{2}, ex:{3}", latitude, longitude, path, ex.Message);
                return false;
            }
            return getIsInByGPSAndBorderLine(latitude, longitude, model);
        }
        /// <summary>
        /// True when any polygon of the model contains the point. On a hit the model also becomes
        /// mBorderLineRef, the first border tested on the next lookup.
        /// </summary>
        private bool getIsInByGPSAndBorderLine(int latitude, int longitude, DJIACBorderLineModel borderLineModel)
        {
            var polygonLists = borderLineModel.polygonList;
            if (polygonLists != null)
            {
                foreach (DJIACPolygonList list in polygonLists)
                {
                    var dotPairs = list.pointList;
                    if (pointInPolygon(dotPairs, latitude, longitude))
                    {
                        mBorderLineRef = borderLineModel;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Even-odd ray test: each edge from vertex j to vertex i whose longitudes straddle lng is
        /// crossed at latitude inty, and each crossing below lat flips result. Example: for corners
        /// (lat,lng) (0,0),(0,10),(10,10),(10,0) and point (5,5), edge (0,0)-(0,10) crosses at 0
        /// &lt; 5 and flips result to true, while edge (10,0)-(10,10) is skipped because both
        /// latitudes exceed 5, so the result is true. An empty list returns false.
        /// </summary>
        private bool pointInPolygon(System.Collections.Generic.List<DJIACLatLngPair> list, int lat, int lng)
        {
            int num = list.Count;
            int i;
            int j = num - 1;
            bool result = false;
            for (i = 0; i < num; i++)
            {
                DJIACLatLngPair pairI = list[i];//第i个点
                DJIACLatLngPair pairJ = list[j];//第j个点

                int lati = pairI.lat;//点i的纬度
                int lngi = pairI.lng;//点i的经度

                int latj = pairJ.lat;//点j的纬度
                int lngj = pairJ.lng;//点j的经度

                // The comparisons are half-open (< on one end, >= on the other), so a vertex lying
                // exactly at lng is counted for only one of its two edges.
                if ((lngi < lng && lngj >= lng) //左下射线
                    || (lngj < lng && lngi >= lng)) //左上射线
                {
                    if (lati <= lat || latj <= lat) //至少一个端点纬度不大于点的纬度
                    {
                        //射线与边的交点纬度
                        double inty = lati + (double)(lng - lngi) / (lngj - lngi) * (latj - lati);
                        if (inty < lat) //交点纬度小于点的纬度，穿越次数加1
                        {
                            result = !result;
                        }
                    }
                }

                j = i;
            }
            return result;
        }

        private String mStreamingAssetsPath = "";
        private String mPersistentDataPath = "";

        private KdTree.KdTree<int, string> mKDTreeRef;
        private DJIACBorderLineModel mBorderLineRef = null;

        /// <summary>
        /// Number of nearest neighbours requested from the tree per lookup.
        /// </summary>
        private static int INT_NUM_OF_NEAR_CITY = 100;
        /// <summary>
        /// Maximum number of distinct ac values whose border files are tested per lookup.
        /// </summary>
        private static int INT_NUM_OF_AREA = 30;
        private static int RESULT_TYPE_POLYGON = 0;
        private static int RESULT_TYPE_NEAR_CITY = 1;
        private Action<AreaCodeGetterResult> mGPSCountryCodeCallback = null;
    }
}
